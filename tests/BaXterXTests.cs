/*
 * Checks the BaXterX library through its public calls: licence gating of the packet classes, the
 * round trip of stroke text, and detection of the metadata namespace in both strings and streams.
 * The two packet constants are shared fixtures. One carries the wgss namespace and the other lacks
 * it, and each is fed to the checks both as a string and as a UTF-8 stream.
 */
using System;
using System.IO;
using System.Text;
using BaXterX;
using Ixnetec.Licensing;
using Xunit;

public class BaXterXTests
{
    /// <summary>
    /// Positive fixture wrapped in xpacket processing instructions, holding the wgss namespace that
    /// containsBarberaMetadata looks for; it also serves as page and document input.
    /// </summary>
    private const string FieldPacket =
        "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>" +
        "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">" +
        "<rdf:Description rdf:about=\"\" xmlns:wgss=\"http://cytadex.com/barbera/1.0/\">" +
        "<wgss:Name>Signature1</wgss:Name></rdf:Description></rdf:RDF><?xpacket end=\"w\"?>";

    /// <summary>
    /// Negative fixture with the same RDF shape but only a dc namespace and no xpacket wrapper.
    /// </summary>
    private const string PlainPacket =
        "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">" +
        "<rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" +
        "<dc:format>application/pdf</dc:format></rdf:Description></rdf:RDF>";

    [Fact]
    public void PacketClassesRefuseConstructionWithoutValidLicence()
    {
        // With no licence set, each constructor must throw ArgumentException, whether or not it is
        // given packet text.
        Utility.setLicense(null);
        Assert.Throws<ArgumentException>(() => new Document());
        Assert.Throws<ArgumentException>(() => new Page(FieldPacket));
        Assert.Throws<ArgumentException>(() => new Field());
        Assert.Throws<ArgumentException>(() => new Reader());

        // Three dot-separated parts with no real signature; the test accepts any exception, so the
        // failure may come from parsing or from verification.
        Utility.setLicense("header.payload.signature");
        Assert.ThrowsAny<Exception>(() => new Document(FieldPacket));
    }

    [Fact]
    public void StrokeParsesAndWritesBackItsPoints()
    {
        // Two points separated by semicolons, each with four comma-separated fields that are kept
        // as strings.
        var stroke = new Stroke("3871,8525,0,00000000;97,8512,496524,FF0000FF;");

        Assert.Equal(2, stroke.points.Count);
        Assert.Equal("97", stroke.points[1].x);
        Assert.Equal("FF0000FF", stroke.points[1].ink_color);
        // Writing back adds a comma after each point's last field, so "3871,8525,0,00000000" comes
        // out as "3871,8525,0,00000000,;".
        Assert.Equal("3871,8525,0,00000000,;97,8512,496524,FF0000FF,;", stroke.toString());
        // Parsing the written form must reproduce it, so the trailing comma is accepted on input.
        Assert.Equal(stroke.toString(), new Stroke(stroke.toString()).toString());
    }

    [Fact]
    public void PointWithFewerThanFourFieldsThrows()
    {
        // With only three fields the fourth index is missing, and the failure surfaces as
        // IndexOutOfRangeException rather than as a format error.
        Assert.Throws<IndexOutOfRangeException>(() => new BaXterX.Point("3871,8525,0"));
    }

    [Fact]
    public void BarberaMetadataIsFoundByItsNamespace()
    {
        // The string and stream overloads are both checked against each fixture.
        Assert.False(Utility.containsBarberaMetadata(PlainPacket));
        Assert.False(Utility.containsBarberaMetadata(new MemoryStream(Encoding.UTF8.GetBytes(PlainPacket))));

        Assert.True(Utility.containsBarberaMetadata(new MemoryStream(Encoding.UTF8.GetBytes(FieldPacket))));
        Assert.True(Utility.containsBarberaMetadata(FieldPacket));

        // A document without the metadata stays negative after another one has been checked.
        Assert.False(Utility.containsBarberaMetadata(PlainPacket));
        Assert.False(Utility.containsBarberaMetadata(new MemoryStream(Encoding.UTF8.GetBytes(PlainPacket))));
    }
}
