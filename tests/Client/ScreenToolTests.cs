/*
 * Checks the FPS label, the log viewer and the text mesh generator, using a test font with fixed
 * glyph metrics so that every vertex position can be worked out by hand. Each test resets the
 * engine first. The player-loop test creates scene scripts and runs frames, while the mesh tests
 * build a label, call UpdateMesh through Build and read the MeshFilter's mesh. A glyph's four
 * vertices form a block starting at glyph*4, with corner 0 top-left, 1 bottom-left, 2 bottom-right
 * and 3 top-right, as the first vertex test pins down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J16 small tools on screen: the FPS counter and the log viewer (ReporterGUI) as scene scripts
    /// the engine stand-in's player loop runs, and the text mesh generator (FontGenerator) on a
    /// font of the test's own that hands in the glyphs, as its user does.
    /// </summary>
    public class ScreenToolTests
    {
        /// <summary>
        /// The user's part of a generator: the glyph source. Every glyph is half the font size wide
        /// ('W' a whole one) and as high as the font size, standing on the baseline; its quad is
        /// given as Unity's CharacterInfo gives it (y at the top, height downwards). 'F' lies
        /// flipped in the texture. With the tests' settings a pixel is 0.01 world units and the
        /// font size 40, so a glyph is 0.2 wide and 0.4 high, the border 0.05 and the baseline
        /// 0.1 above a line's bottom.
        /// </summary>
        private class TestFont : FontGenerator
        {
            /// <summary>
            /// Records each text and font size the generator asks to have put into the texture, in
            /// call order, so a test can see the size a line requests.
            /// </summary>
            public readonly List<string> requested = new List<string>();

            public override void EditorRebuildMetrics()
            {
                // fontFullHeight is ascender minus descender (1 - -0.25); times the 0.4 glyph
                // height it gives the 0.5 line height the tests expect.
                metrics = new Metrics { borderWidth = 0.1f, baseLine = 0f, ascender = 1f, descender = -0.25f, fontFullHeight = 1.25f };
            }

            protected override void RequestCharactersInTexture(string text, int size)
            {
                requested.Add(text + "@" + size);
            }

            protected override CharacterInfo GetCharacterInfo(char c, int size)
            {
                // 'W' gets the full size (0.4 wide) so the wrap test has a glyph wider than its
                // 0.3 limit.
                int width = c == 'W' ? size : size / 2;
                // The uv x is the character code over 256, so 'a' (97) covers 97/256 to 98/256.
                // The negative vert height gives the top-down quad Unity uses.
                return new CharacterInfo { uv = new Rect(c / 256f, 0f, 1f / 256f, 1f), vert = new Rect(0f, size, width, -size), width = width, flipped = c == 'F' };
            }
        }

        private static TestFont NewLabel()
        {
            TestFont label = new GameObject("Label").AddComponent<TestFont>();
            label.EditorRebuildMetrics();
            return label;
        }

        /// <summary>Settings with one screen pixel worth 0.01 world units.</summary>
        private static FontGenerator.Settings Settings(string text, float anchorX, float anchorY, float align = 0f, float lineSpacing = 1f, float lineMaxLength = 0f, bool rich = false)
        {
            FontGenerator.Settings settings = new FontGenerator.Settings(text, 0.5f, new Vector3(anchorX, anchorY), align, lineSpacing, lineMaxLength, Screen.height / 100f);
            // The constructor has no rich parameter, so it is set afterwards; the tag test shows
            // tags are left as text when it is false.
            settings.rich = rich;
            return settings;
        }

        private static Mesh Build(FontGenerator label, FontGenerator.Settings settings)
        {
            label.UpdateMesh(settings);
            // The same mesh instance is updated by later rebuilds, as the last test relies on.
            return label.GetComponent<MeshFilter>().mesh;
        }

        /// <summary>Corner 0 (top-left) and corner 2 (bottom-right) of a glyph's quad.</summary>
        private static void AssertQuad(Mesh mesh, int glyph, float left, float top, float right, float bottom)
        {
            Vector3[] vertices = mesh.vertices;
            // Three decimal places absorb float error in sums such as 0.05 + 0.2.
            Assert.Equal(left, vertices[glyph * 4].x, 3);
            Assert.Equal(top, vertices[glyph * 4].y, 3);
            Assert.Equal(right, vertices[glyph * 4 + 2].x, 3);
            Assert.Equal(bottom, vertices[glyph * 4 + 2].y, 3);
        }

        private static Color32 ColorOf(Mesh mesh, int glyph, int corner = 0)
        {
            // Colours are stored per vertex, so corner picks one of the glyph's four.
            return mesh.colors32[glyph * 4 + corner];
        }

        private static void AssertColor(byte r, byte g, byte b, byte a, Color32 color)
        {
            Assert.Equal(new[] { r, g, b, a }, new[] { color.r, color.g, color.b, color.a });
        }

        [Fact]
        public void TheFpsCounterTheLogViewerAndATextMeshRunInThePlayerLoop()
        {
            Engine.Reset();
            Engine.CreateSceneObject(typeof(FPS));
            ReporterGUI viewer = (ReporterGUI)Engine.CreateSceneObject(typeof(ReporterGUI));
            TestFont label = NewLabel();
            // This is logged before any frame runs, and the viewer still lists it.
            Debug.Log("Deck saved");
            for (int i = 0; i < 100; i++)
            {
                Engine.RunFrame();
            }
            Debug.LogWarning("Slow answer");
            Engine.RunFrame();

            // The fps figure is 1000 over the millisecond figure: 1000 / 20.0 = 50.
            Assert.Equal("20.0 ms (50 fps)", GUI.labelText);
            // Lines starting with "[" are log entries tagged with their type, in the order logged;
            // the filter skips the count header checked next.
            Assert.Equal(new[] { "[Log] Deck saved", "[Warning] Slow answer" }, viewer.GetComponent<Reporter>().ShownLines.Where(l => l.StartsWith("[")).ToArray());
            Assert.StartsWith("Logs: 1  Warnings: 1", viewer.GetComponent<Reporter>().ShownLines[0]);

            Mesh mesh = Build(label, Settings("ab", 0f, 1f));
            Assert.Equal("ab", label.Text);
            Assert.Equal(8, mesh.vertexCount);
            // Each quad gets triangles 2,1,0 and 3,2,0, offset by 4 per glyph, so the second glyph
            // uses 6,5,4 and 7,6,4.
            Assert.Equal(new[] { 2, 1, 0, 3, 2, 0, 6, 5, 4, 7, 6, 4 }, mesh.triangles);
            // Anchor (0,1) puts the box's top-left at the origin, so 'b' starts after the 0.05
            // border and the 0.2-wide 'a', at 0.25.
            AssertQuad(mesh, 1, 0.25f, 0f, 0.45f, -0.4f);
        }

        [Fact]
        public void TheFpsCounterAveragesTheFrameTimeInRedAtTheTopLeft()
        {
            Engine.Reset();
            Engine.CreateSceneObject(typeof(FPS));
            Engine.RunFrame();
            Assert.Equal("2.0 ms (500 fps)", GUI.labelText);
            Engine.RunFrame();
            // The second figure is averaged over both frames, not one frame's time; 1000 / 3.8 ≈
            // 263.
            Assert.Equal("3.8 ms (263 fps)", GUI.labelText);

            // The label spans the screen width and 2% of its height (integer division), and the
            // font size uses the same figure.
            Assert.Equal(new Rect(0, 0, Screen.width, Screen.height * 2 / 100), GUI.labelPosition);
            Assert.Equal(Screen.height * 2 / 100, GUI.labelStyle.fontSize);
            Assert.Equal(TextAnchor.UpperLeft, GUI.labelStyle.alignment);
            Assert.Equal(Color.red, GUI.labelStyle.normal.textColor);
        }

        [Fact]
        public void EachGlyphIsAQuadOfItsGlyphAtTheFontSizeTheLineAsks()
        {
            Engine.Reset();
            TestFont label = NewLabel();
            Mesh mesh = Build(label, Settings("aF", 0f, 1f));

            // Both characters are requested in one call at size 40.
            Assert.Equal(new[] { "aF@40" }, label.requested);
            Vector3[] vertices = mesh.vertices;
            // These x and y values fix the corner order: top-left, bottom-left, bottom-right,
            // top-right.
            Assert.Equal(new[] { 0.05f, 0.05f, 0.25f, 0.25f }, vertices.Take(4).Select(v => (float)System.Math.Round(v.x, 3)));
            Assert.Equal(new[] { 0f, -0.4f, -0.4f, 0f }, vertices.Take(4).Select(v => (float)System.Math.Round(v.y, 3)));
            Assert.Equal(new[] { 2, 1, 0, 3, 2, 0, 6, 5, 4, 7, 6, 4 }, mesh.triangles);
            // With no colour tag or SetColor, every vertex is opaque white.
            Assert.All(mesh.colors32, c => AssertColor(255, 255, 255, 255, c));

            Vector2[] uv = mesh.uv;
            Assert.Equal(new[] { new Vector2(97 / 256f, 1f), new Vector2(97 / 256f, 0f), new Vector2(98 / 256f, 0f), new Vector2(98 / 256f, 1f) }, uv.Take(4));
            // The flipped 'F' gets the corners of its uv rect in a different order than 'a' does.
            Assert.Equal(new[] { new Vector2(71 / 256f, 0f), new Vector2(70 / 256f, 0f), new Vector2(70 / 256f, 1f), new Vector2(71 / 256f, 1f) }, uv.Skip(4));

            // The bounds cover the whole text box, borders and full line height included (x 0 to
            // 0.5, y 0 to -0.5), while the glyph quads span only 0.05 to 0.45 and 0 to -0.4.
            Assert.Equal(new Vector3(0.25f, -0.25f), mesh.bounds.center);
            Assert.Equal(new Vector3(0.5f, 0.5f), mesh.bounds.size);
        }

        [Fact]
        public void AnchorLineSpacingAndAlignPlaceTheLines()
        {
            Engine.Reset();
            TestFont label = NewLabel();

            Mesh mesh = Build(label, Settings("ab", 1f, 1f));
            // Anchor x 1 moves the 0.5-wide box left by its full width: 0.25 - 0.5 = -0.25.
            AssertQuad(mesh, 1, -0.25f, 0f, -0.05f, -0.4f);
            Assert.Equal(new Vector3(-0.25f, -0.25f), mesh.bounds.center);

            mesh = Build(label, Settings("ab\ncd", 0f, 0f, 0f, 1.5f));
            // A spacing of 1.5 starts line two 0.75 below line one, so the box is 1.25 high.
            // Anchor (0,0) puts its bottom at 0, and 'a' stands 0.1 above its line's bottom
            // (0.75), from 0.85 to 1.25.
            AssertQuad(mesh, 0, 0.05f, 1.25f, 0.25f, 0.85f);
            AssertQuad(mesh, 2, 0.05f, 0.5f, 0.25f, 0.1f);
            Assert.Equal(new Vector3(0.25f, 0.625f), mesh.bounds.center);
            Assert.Equal(new Vector3(0.5f, 1.25f), mesh.bounds.size);

            mesh = Build(label, Settings("ab\ncd", 0.5f, 0.5f));
            // The centred box is 0.5 by 1.0, so it spans x -0.25 to 0.25 and y 0.5 to -0.5.
            AssertQuad(mesh, 0, -0.2f, 0.5f, 0f, 0.1f);
            AssertQuad(mesh, 3, 0f, 0f, 0.2f, -0.4f);
            Assert.Equal(Vector3.zero, mesh.bounds.center);

            mesh = Build(label, Settings("abcd\nab", 0f, 1f, 0.5f));
            // Align 0.5 shifts the shorter line by half the width difference: (0.8 - 0.4) / 2 =
            // 0.2, so its 'a' starts at 0.25.
            AssertQuad(mesh, 4, 0.25f, -0.5f, 0.45f, -0.9f);
            AssertQuad(mesh, 5, 0.45f, -0.5f, 0.65f, -0.9f);
            mesh = Build(label, Settings("abcd\nab", 0f, 1f, 1f));
            // Align 1 shifts it by the whole 0.4, so both lines end at 0.85.
            AssertQuad(mesh, 3, 0.65f, 0f, 0.85f, -0.4f);
            AssertQuad(mesh, 5, 0.65f, -0.5f, 0.85f, -0.9f);
        }

        [Fact]
        public void LongLinesWrapAtTheLastSpaceOrElseAtTheGlyph()
        {
            Engine.Reset();
            TestFont label = NewLabel();

            // "ab c" would end at 0.85, past 0.8, so the line breaks at the last space. The space
            // is dropped from Text and from the mesh: six glyphs, 24 vertices.
            Mesh mesh = Build(label, Settings("ab cd ef", 0f, 1f, 0f, 1f, 0.8f));
            Assert.Equal("abcdef", label.Text);
            Assert.Equal(24, mesh.vertexCount);
            // Glyph 2's triangles use vertices 8 to 11, so the dropped spaces leave no gap in the
            // indices.
            Assert.Equal(new[] { 10, 9, 8, 11, 10, 8 }, mesh.triangles.Skip(12).Take(6));
            AssertQuad(mesh, 2, 0.05f, -0.5f, 0.25f, -0.9f);
            AssertQuad(mesh, 4, 0.05f, -1f, 0.25f, -1.4f);

            mesh = Build(label, Settings("abcdef", 0f, 1f, 0f, 1f, 0.8f));
            Assert.Equal("abcdef", label.Text);
            // Without a space, the break comes before the glyph that would pass the limit: 'd'
            // would end at 0.85, so it starts line two.
            AssertQuad(mesh, 2, 0.45f, 0f, 0.65f, -0.4f);
            AssertQuad(mesh, 3, 0.05f, -0.5f, 0.25f, -0.9f);

            mesh = Build(label, Settings("Wa", 0f, 1f, 0f, 1f, 0.3f));
            // 'W' at 0.4 is wider than the 0.3 limit but still gets a line of its own; 'a' wraps.
            AssertQuad(mesh, 0, 0.05f, 0f, 0.45f, -0.4f);
            AssertQuad(mesh, 1, 0.05f, -0.5f, 0.25f, -0.9f);

            // A limit of 0 turns wrapping off and keeps the spaces, so 'f' lies at 0.05 + 7 × 0.2
            // = 1.45.
            mesh = Build(label, Settings("ab cd ef", 0f, 1f));
            Assert.Equal("ab cd ef", label.Text);
            AssertQuad(mesh, 7, 1.45f, 0f, 1.65f, -0.4f);
        }

        [Fact]
        public void TagsColourScaleSlantAndPresetTheirSpan()
        {
            Engine.Reset();
            TestFont label = NewLabel();

            Mesh mesh = Build(label, Settings("a<c=FF0000FF>b<s=2>c</s>d</c><f=i>e</f><x></c>", 0f, 1f, rich: true));
            // Recognised tags leave Text; the unknown <x> and the unmatched </c> stay as glyphs.
            Assert.Equal("abcde<x></c>", label.Text);
            AssertColor(255, 255, 255, 255, ColorOf(mesh, 0));
            AssertColor(255, 0, 0, 255, ColorOf(mesh, 1));
            AssertColor(255, 0, 0, 255, ColorOf(mesh, 2));
            // Size 2 makes 'c' 0.4 by 0.8 with its bottom still at -0.4, so it grows upward and
            // 'd' starts at 0.85.
            AssertQuad(mesh, 2, 0.45f, 0.4f, 0.85f, -0.4f);
            AssertColor(255, 0, 0, 255, ColorOf(mesh, 3));
            AssertQuad(mesh, 3, 0.85f, 0f, 1.05f, -0.4f);
            Vector3[] vertices = mesh.vertices;
            // The italic 'e' (1.05 to 1.25) is slanted: its top corners move +0.04 and its bottom
            // corners -0.04.
            Assert.Equal(new[] { 1.09f, 1.01f, 1.21f, 1.29f }, vertices.Skip(16).Take(4).Select(v => (float)System.Math.Round(v.x, 3)));
            AssertColor(255, 255, 255, 255, ColorOf(mesh, 4));
            // Glyph 5 is the '<' of the kept <x>, placed like any other glyph.
            AssertQuad(mesh, 5, 1.25f, 0f, 1.45f, -0.4f);

            mesh = Build(label, Settings("ab\n<c=FF>cd</c>", 0f, 1f, rich: true));
            AssertColor(255, 255, 255, 255, ColorOf(mesh, 1));
            // The two-digit colour code gives opaque black, here on a span that starts a new line.
            AssertColor(0, 0, 0, 255, ColorOf(mesh, 2));
            AssertColor(0, 0, 0, 255, ColorOf(mesh, 3));

            // With rich off, even valid tags are kept as text.
            Build(label, Settings("<c=FF0000FF>a</c>", 0f, 1f));
            Assert.Equal("<c=FF0000FF>a</c>", label.Text);
            // "<cat>" is not a tag, so it stays as typed.
            Build(label, Settings("a <cat> b", 0f, 1f, rich: true));
            Assert.Equal("a <cat> b", label.Text);

            FontGenerator.Preset gradient = new FontGenerator.Preset();
            gradient.SetColor(new Color32(0, 0, 255, 255), new Color32(0, 255, 0, 255));
            // The preset registry is static, so the finally removes it for other tests. The
            // gradient puts blue on the top corners and green on the bottom ones.
            FontGenerator.RegisterPreset(16, gradient);
            try
            {
                mesh = Build(label, Settings("<p=16>a</p>b<p=17>", 0f, 1f, rich: true));
                // The unregistered <p=17> is kept as text.
                Assert.Equal("ab<p=17>", label.Text);
                AssertColor(0, 0, 255, 255, ColorOf(mesh, 0, 0));
                AssertColor(0, 255, 0, 255, ColorOf(mesh, 0, 1));
                AssertColor(255, 255, 255, 255, ColorOf(mesh, 1, 0));
            }
            finally
            {
                FontGenerator.RemovePreset(16);
            }
            Build(label, Settings("<p=16>a", 0f, 1f, rich: true));
            // After removal, <p=16> is plain text.
            Assert.Equal("<p=16>a", label.Text);
        }

        [Fact]
        public void TheGeneratorKeepsItsSettingsItsColourAndItsOwnMesh()
        {
            Engine.Reset();
            TestFont label = NewLabel();
            Build(label, Settings("ab", 1f, 1f));

            // Setting Text rebuilds with the kept anchor (1,1): the box is now 0.9 wide, so 'd'
            // sits at 0.05 + 0.6 - 0.9 = -0.25.
            label.Text = "abcd";
            Mesh mesh = label.GetComponent<MeshFilter>().mesh;
            Assert.Equal(16, mesh.vertexCount);
            AssertQuad(mesh, 3, -0.25f, 0f, -0.05f, -0.4f);

            label.SetColor(Color.green);
            Assert.All(mesh.colors32, c => AssertColor(0, 255, 0, 255, c));
            label.Text = "xy";
            // The colour from SetColor stays on the same mesh when the text changes.
            Assert.All(mesh.colors32, c => AssertColor(0, 255, 0, 255, c));

            // The copy gets its own mesh with the same vertices.
            TestFont copy = Object.Instantiate(label.gameObject).GetComponent<TestFont>();
            Mesh copyMesh = copy.GetComponent<MeshFilter>().mesh;
            Assert.NotSame(mesh, copyMesh);
            Assert.Equal(mesh.vertices, copyMesh.vertices);
            Object.Destroy(label.gameObject);
            // Unity carries out Destroy at the end of the frame, so a frame runs before the check.
            // Unity's == then reports the destroyed mesh as null, while the copy's mesh survives.
            Engine.RunFrame();
            Assert.True(mesh == null);
            Assert.False(copyMesh == null);
        }
    }
}
