/// <summary>
/// Numeric resource type ids, read from resource headers and stored in each table entry.
/// </summary>
public enum ResourceType
{
    TextureXBOX = 7,
    ModelXBOX = 109,
    Generic = 1,
    Bounds = 32,
    Particles = 36,
    Particles2 = 27,
    Texture = 8,
    Model = 110,
    ModelFrag = 112
}
