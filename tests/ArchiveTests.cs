/*
 * Tests Archive_IMG on a fresh copy of test.img, made by the constructor together with a reopen
 * that expects the items a, m, b, t. Each test adds, replaces, renames, deletes or rebuilds, then
 * reopens and checks the names, bytes and file length. Put writes the scratch files to add from,
 * and Get reads an item back.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelroTor;
using Xunit;

public class ArchiveTests
{
    ProgressBar pb = new ProgressBar();
    Archive_IMG img = new Archive_IMG();

    public ArchiveTests()
    {
        File.Copy("../../../test.img", "t.img", true);
        Reopen("a", "m", "b", "t");
    }

    string Put(string name, byte[] data)
    {
        File.WriteAllBytes(name, data);
        return name;
    }

    byte[] Get(int index)
    {
        // Offsets are kept in 2048-byte blocks, so block 3 begins at byte 6144.
        return img.ExtractBytes(img.Table.Items[index].OffsetBlock * 2048, img.Table.Items[index].Size);
    }

    void Reopen(params string[] names)
    {
        Assert.True(img.Open("t.img"));
        Assert.Equal(names, img.Table.ItemNames);
    }

    [Fact]
    public void OpenListsAndExtracts()
    {
        Assert.Equal(new[] { 98, 2500, 3000, 700 }, img.Table.Items.Select(item => item.Size));
        Assert.Equal(Enumerable.Repeat((byte)98, 3000), Get(2));
    }

    [Fact]
    public void AddGrowsTableAndReadsResources()
    {
        byte[] a = Get(0);
        // Twelve long names plus m2 and t2 make 14 files, which is the progress value checked
        // below.
        string[] paths = Enumerable.Range(0, 12).Select(i => Put(new string('n', 200) + i, a)).Concat(new[] { Put("m2", Get(1)), Put("t2", Get(3)) }).ToArray();
        img.Add(paths, true, pb);
        Assert.Equal(14, pb.Value);
        Reopen(img.Table.ItemNames.ToArray());
        Assert.Equal(a, Get(0));
        // Items 16 and 17 are m2 and t2, following the 4 original and 12 added items.
        Assert.Equal(new[] { 0xC0000123u, 0x80000042u }, img.Table.Items.Skip(16).Select(item => item.RSCFlags));
    }

    [Fact]
    public void ReplaceRenameDeleteThenRebuild()
    {
        byte[] b = Get(2);
        img.Replace(new[] { Put("x2", b) }, new[] { "a" }, true, pb);
        // Passing B for the item b, which reopens as c, expects names to match without regard to
        // case.
        img.Rename(new[] { "B" }, new[] { "c" }, true, pb);
        img.Delete(new[] { "m" }, true);
        Reopen("a", "c", "t");
        img.Rebuild(4096, pb);
        Reopen("a", "c", "t");
        // Both a and the renamed c now hold item b's bytes.
        Assert.Equal(b.Concat(b), Get(0).Concat(Get(1)));
        Assert.Equal(8 * 2048, new FileInfo("t.img").Length);
        // The first item must lie at least 4096 bytes past 74.
        Assert.True(img.Table.Items[0].OffsetBlock * 2048 >= 74 + 4096);
    }

    [Fact]
    public void FailuresChangeNothing()
    {
        byte[] before = File.ReadAllBytes("t.img");
        Assert.False(img.Add(new[] { Put("a", before) }, true, pb).IsException);
        Assert.Equal("x", img.Delete(new[] { "x" }, true).OtherInfo);
        Assert.Equal("x", img.Validate_Delete(new[] { "a" }, "x").OtherInfo);
        Assert.True(img.Replace(new[] { "x" }, new[] { "a" }, false, pb).IsException);
        Assert.Equal(before, File.ReadAllBytes("t.img"));
        Assert.False(img.Open("x"));
        Assert.False(img.Open("../../../ArchiveTests.cs"));
        // Changing byte 4 of a valid archive must make Open fail.
        before[4] = 2;
        Assert.False(img.Open(Put("t.img", before)));
    }
}
