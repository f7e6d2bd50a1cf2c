/*
 * Builds a dynamic mesh of textured glyph quads for a text renderer. UpdateMesh takes a Settings
 * value and derives a pixel font size from the camera ortho size and screen height. It asks the
 * subclass to put the glyphs in its texture, optionally strips inline tags into one Preset per
 * character, then lays quads out line by line with word wrapping, aligns and anchors them, and
 * uploads the arrays. Subclasses supply glyph lookup and metrics through the abstract members. The
 * last Settings is kept in prevSettings so Awake and the Text setter can rebuild, and presets
 * registered in a static dictionary are shared by every generator and picked by number from tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace BriteVel
{
	[RequireComponent(typeof(MeshRenderer))]
	public abstract class FontGenerator : MonoCachedGeneric<FontGenerator>
	{
		/// <summary>
		/// Adds or replaces the preset under key in the dictionary shared by all generators, where
		/// a &lt;p=key&gt; tag looks it up. A mesh already built keeps what it had until it is
		/// rebuilt.
		/// </summary>
		public static void RegisterPreset(int key, Preset preset)
		{
			if (presetDic.ContainsKey(key))
			{
				presetDic[key] = preset;
			}
			else
			{
				presetDic.Add(key, preset);
			}
		}

		public static void RemovePreset(int key)
		{
			presetDic.Remove(key);
		}

		/// <summary>
		/// A serialized mesh found here is copied with Instantiate, so this component gets its own
		/// Mesh rather than the serialized one, and is rebuilt from the saved settings. Otherwise a
		/// new mesh is created and marked dynamic for frequent updates.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			builded = false;

			if (textMesh == null)
			{
				textMesh = new Mesh();
				textMesh.MarkDynamic();
			}
			else
			{
				textMesh = Instantiate(textMesh);
				UpdateMesh(prevSettings);
			}

			MeshFilter filter = gameObject.GetComponent<MeshFilter>();

			if (filter == null)
			{
				filter = gameObject.AddComponent<MeshFilter>();
			}

			filter.mesh = textMesh;
		}

		/// <summary>
		/// Meshes made or copied at runtime are not released with the GameObject, so the one from
		/// Awake is destroyed here.
		/// </summary>
		protected virtual void OnDestroy()
		{
			Destroy(textMesh);
		}

		/// <summary>
		/// Reading returns the text as stored by the last build: tags removed and wrapped lines
		/// joined without separators. Writing keeps the other saved settings and rebuilds the whole
		/// mesh.
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				prevSettings.text = value;
				UpdateMesh(prevSettings);
			}
		}

		public Bounds Bounds
		{
			get { return textMesh.bounds; }
		}

		/// <summary>
		/// Paints every vertex with one color without rebuilding and stores the color in the saved
		/// preset for later rebuilds. Tag colors are replaced in the current mesh but come back on
		/// the next rebuild, since the saved text still holds the tags.
		/// </summary>
		public void SetColor(Color color)
		{
			prevSettings.preset.SetColor(color);

			Color[] colors = new Color[textMesh.vertexCount];
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = color;
			}

			textMesh.colors = colors;
		}

		/// <summary>
		/// Rebuilds every vertex, color, UV and index from settings, then saves settings for later
		/// rebuilds. Lines are laid out downward from y = 0 with the pen starting near x = 0, and
		/// the whole block is moved to the anchor only at the end.
		/// </summary>
		public void UpdateMesh(Settings settings)
		{
			builded = false;
			text = settings.text.Replace(Environment.NewLine, "\n");

			// World units per screen pixel. Example: cameraOrthoSize 10 on a 1000 pixel screen
			// gives 0.01, and with lineWorldSize 0.5 and fontFullHeight 1.25 the font size is
			// ceil(0.5 / 1.25 / 0.01) = 40.
			float onePixel = settings.cameraOrthoSize / Screen.height;
			fontSize = Mathf.CeilToInt(settings.lineWorldSize / metrics.fontFullHeight / onePixel);

			// Called before any GetCharacterInfo lookup below, on the text with its tags still in
			// it.
			RequestCharactersInTexture(text, fontSize);

			bool rich = settings.rich;

			Preset presetActive = settings.preset;
			List<Preset> listPresets = null;

			if (rich)
			{
				// Strips the tags from text and returns one preset per remaining character, line
				// breaks included, which charIndex indexes below.
				listPresets = BuildPresetList(ref text, presetActive);
			}

			List<string> listLines = new List<string>(text.Split(Environment.NewLine.ToCharArray()));
			List<float> listLengths = new List<float>(listLines.Count);

			int length = 0;
			for (int l = 0, lenght = listLines.Count; l < lenght; l++)
			{
				length += listLines[l].Length;
			}

			// Sized for one quad (4 vertices, 6 indices) per character before wrapping. Wrapping
			// never adds characters and drops the space at a word break, so the arrays can only
			// shrink, which the resize after layout handles.
			Vector3[] vertices = new Vector3[length * 4];
			Color32[] colors = new Color32[vertices.Length];
			Vector2[] uvs = new Vector2[vertices.Length];
			int[] triangles = new int[length * 6];

			int indV = 0;
			int indT = 0;

			float lineWorldSize = settings.lineWorldSize;
			float lineSpace = lineWorldSize * settings.lineSpacing;
			// The first line starts one line height below the origin and each next line one line
			// spacing lower, as finalSize measures the block. The anchor correction further down
			// moves the whole block.
			float offsetAbove = -lineWorldSize;

			// Leftmost x of any vertex. Glyph bearings or italics can push it below zero, and its
			// absolute value is added to the width later.
			float minWidth = float.MaxValue;

			float baseLine = metrics.baseLine - metrics.descender * fontSize;
			// Left padding of every line in world units: the border scaled by font size, plus one
			// pixel.
			float border = metrics.borderWidth * fontSize * onePixel + onePixel;

			// A lineMaxLength of zero or less turns wrapping off.
			bool caseMaxLength = settings.lineMaxLength > 0;

			char charSpace = ' ';
			int charIndex = 0;

			// listLines.Count is read on every pass because wrapping inserts the cut-off remainder
			// as the next line, which this same loop then lays out.
			for (int i = 0; i < listLines.Count; i++)
			{
				string line = listLines[i];
				// offsetLeft is the pen x. offsetLeftPrevLine is the pen x before the current
				// glyph, used to step back one glyph.
				float offsetLeft = border;
				float offsetLeftPrevLine = offsetLeft;

				// lenData ends as the index of the last glyph visited, spaceLenData as the index
				// of the last space, and spaceOffset as the pen x at that space. A space at index
				// 0 counts as no space.
				bool wasCutted = false;
				int iter = 0;
				int lenData = 0;
				int spaceLenData = 0;
				float spaceOffset = 0;

				int lineLength = line.Length;
				while (iter < lineLength)
				{
					char c = line[iter];

					if (rich)
					{
						presetActive = listPresets[charIndex];
					}

					lenData = iter;
					if (c == charSpace)
					{
						spaceLenData = iter;
						spaceOffset = offsetLeft;
					}

					CharacterInfo info = GetCharacterInfo(c, fontSize);
					Rect infoUV = info.uv;
					Rect infoVert = info.vert;

					float maxOffsetX = float.MinValue;

					// Index j of uv, uvFlipped, italicOffsets and vertecies is the same quad
					// corner. Normalized corners are stretched into the glyph's atlas rect and its
					// vertex rect.
					for (int j = 0; j < 4; j++)
					{
						Vector2 vertUV;
						vertUV = uv[j];

						if (info.flipped)
						{
							vertUV = uvFlipped[j];
						}

						int offset = indV + j;

						vertUV.x = vertUV.x * infoUV.width + infoUV.x;
						vertUV.y = vertUV.y * infoUV.height + infoUV.y;

						uvs[offset] = vertUV;

						Vector3 vert = vertecies[j];

						vert.x = vert.x * infoVert.width;
						vert.y = vert.y * infoVert.height;

						// Corners with y 1 in vertecies move right and those with y 0 move left by
						// a tenth of the glyph height, slanting the quad.
						if (presetActive.italic)
						{
							vert.x += italicOffsets[j].x * infoVert.height;
						}

						// Glyph size and bearing are scaled by the preset, converted from pixels
						// to world units, then moved to the pen. The y value also adds the
						// baseline and the current line's offset.
						vert.x = ((vert.x * presetActive.scale) + infoVert.x * presetActive.scale) * onePixel + offsetLeft;
						vert.y = ((vert.y * presetActive.scale) + infoVert.y * presetActive.scale + baseLine) * onePixel + offsetAbove;

						vertices[offset] = vert;
						colors[offset] = presetActive.Color[j];

						minWidth = Mathf.Min(vert.x, minWidth);
						maxOffsetX = Mathf.Max(vert.x, maxOffsetX);
					}

					// Two triangles per quad, sharing the diagonal from corner 2 to corner 0.
					triangles[indT] = indV + 2;
					triangles[indT + 1] = indV + 1;
					triangles[indT + 2] = indV;
					triangles[indT + 3] = indV + 3;
					triangles[indT + 4] = indV + 2;
					triangles[indT + 5] = indV;

					// The first glyph of a line is never tested, so every wrapped line keeps at
					// least one character and the loop ends. Example: "ab cd" overflowing at 'd'
					// (index 4) steps iter and the quad index back to 'c'. The code below then
					// keeps "ab", drops the space, and lays out "cd" as the next line starting
					// from the space's quad slot.
					if (caseMaxLength && iter > 0)
					{
						wasCutted = maxOffsetX > settings.lineMaxLength;

						if (wasCutted && spaceLenData != 0)
						{
							iter--;

							indV -= 4;
							indT -= 6;

							offsetLeft = offsetLeftPrevLine;
						}

						if (wasCutted || offsetLeft > settings.lineMaxLength)
						{
							wasCutted = true;
							break;
						}
					}

					offsetLeftPrevLine = offsetLeft;

					// Advance the pen by the glyph's advance width, scaled by the preset and
					// converted to world units.
					offsetLeft += info.width * onePixel * presetActive.scale;

					iter++;
					indV += 4;
					indT += 6;
					charIndex++;
				}

				offsetAbove -= lineSpace;

				// With no space, the line is cut before the overflowing glyph, and the next line's
				// first glyph overwrites that glyph's quad; with a space, the space is dropped.
				// charIndex, indV and indT are rewound by the glyphs moved to the next line, so
				// presets and quads stay aligned with characters.
				if (wasCutted)
				{
					int offsetS = 1;
					if (spaceLenData == 0)
					{
						spaceLenData = lenData;
						spaceOffset = offsetLeft;
						offsetS = 0;
					}

					listLines[i] = line.Remove(spaceLenData);
					spaceLenData += offsetS;
					int offsetIndex = lenData - spaceLenData;
					charIndex -= offsetIndex;
					indV -= offsetIndex * 4;
					indT -= offsetIndex * 6;
					offsetLeft = spaceOffset;

					listLines.Insert(i + 1, line.Substring(spaceLenData));
				}
				else
				{
					// The line break that ends this line has a preset in listPresets but no glyph,
					// so it is skipped.
					charIndex++;
				}

				// Pen x at the line's end, border included, used below as the line's width for
				// alignment.
				listLengths.Add(offsetLeft);
			}

			// Flipping y makes anchor.y 1 put the top of the block at the origin and 0 put its
			// bottom there, since the block was laid out downward from y = 0.
			Vector2 anchor2D = settings.anchor;
			anchor2D.y = 1f - anchor2D.y;

			Bounds finalBound = new Bounds();
			float maxLength = float.MinValue;
			int indexMax = 0;
			length = 0;

			StringBuilder builder = new StringBuilder();

			// Finds the widest line and rebuilds text and the character count from the wrapped
			// lines.
			for (int i = 0, l = listLengths.Count; i < l; i++)
			{
				if (maxLength < listLengths[i])
				{
					maxLength = listLengths[i];
					indexMax = i;
				}
				length += listLines[i].Length;
				builder.Append(listLines[i]);
			}

			text = builder.ToString();

			int cutLength = length * 4;

			if (cutLength < vertices.Length)
			{
				System.Array.Resize(ref vertices, cutLength);
				System.Array.Resize(ref colors, cutLength);
				System.Array.Resize(ref uvs, cutLength);
				System.Array.Resize(ref triangles, length * 6);
			}

			// Widens the block by how far glyphs reach left of x = 0.
			maxLength += Mathf.Abs(minWidth);

			Vector3 finalSize = new Vector3(maxLength, lineWorldSize);

			if (listLines.Count > 1)
			{
				finalSize.y += (listLines.Count - 1) * lineSpace;
			}

			// The box starts as the block's extent for this anchor and is then grown by
			// Encapsulate to cover every moved vertex.
			finalBound.size = finalSize;
			finalBound.center = new Vector3(finalSize.x * (0.5f - anchor2D.x), finalSize.y * (anchor2D.y - 0.5f));

			indV = 0;

			// Example: anchor (0.5, 0.5) on a 4 by 2 block gives corr (2, 1), so x spans about -2
			// to 2 and y spans 1 to -1.
			Vector3 corr = new Vector3(maxLength * anchor2D.x, finalSize.y * anchor2D.y);
			for (int i = 0, l = listLines.Count; i < l; i++)
			{
				float offset = 0f;
				if (i != indexMax)
				{
					// An align of 0 keeps lines left, 0.5 centres them, and 1 lines up their right
					// ends with the widest line.
					offset = (listLengths[indexMax] - listLengths[i]) * settings.align;
				}

				// Quads were written line by line in order, so each line owns the next Length * 4
				// vertices.
				for (int to = indV + listLines[i].Length * 4; indV < to; ++indV)
				{
					Vector3 oldVec = vertices[indV];
					oldVec.x += offset - corr.x;
					oldVec.y += corr.y;
					vertices[indV] = oldVec;
					finalBound.Encapsulate(oldVec);
				}
			}

			// Clear drops the old triangles first, so arrays of a different size are not checked
			// against them. Triangles are set after vertices so their indices are in range.
			textMesh.Clear();

			textMesh.vertices = vertices;
			textMesh.colors32 = colors;
			textMesh.uv = uvs;
			textMesh.triangles = triangles;

			// Set after triangles, because assigning triangles recalculates the bounds; this keeps
			// the anchored box from above.
			textMesh.bounds = finalBound;

			// builded stays false if any step above throws, and prevSettings is saved only after a
			// completed build.
			builded = true;
			prevSettings = settings;
		}

		public abstract void EditorRebuildMetrics();

		protected abstract void RequestCharactersInTexture(string text, int size);

		protected abstract CharacterInfo GetCharacterInfo(char c, int size);

		/// <summary>
		/// Walks text once, removing each well-formed tag and recording, for every kept character,
		/// the preset active at that point. An opening tag pushes the current preset and makes a
		/// modified clone active. Any closing tag pops the last one, whatever its letter. A
		/// malformed or unknown tag stays in the text as literal characters.
		/// </summary>
		private List<Preset> BuildPresetList(ref string text, Preset presetActive)
		{
			Stack<Preset> presetStack = new Stack<Preset>();

			List<Preset> presets = new List<Preset>(text.Length);

			StringBuilder textCut = new StringBuilder(text.Length);

			for (int i = 0, l = text.Length; i < l; ++i)
			{
				char c = text[i];

				switch (c)
				{
					case CHAR_BRACET_OPEN:

						PresetCommand command = PresetCommand.NONE;

						int offset = i;
						offset++;

						if (offset < l)
						{
							char charCommand = text[offset];
							switch (charCommand)
							{
								case CHAR_COLOR:
								command = PresetCommand.Color;
								break;
								case CHAR_SCALE:
								command = PresetCommand.Scale;
								break;
								case CHAR_FONT:
								command = PresetCommand.Font;
								break;
								case CHAR_TAG_CLOSE:
								command = PresetCommand.TagClose;
								break;
								case CHAR_PRESET:
								command = PresetCommand.Preset;
								break;
							}

							if (command != PresetCommand.NONE)
							{
								offset++;

								StringBuilder argument = new StringBuilder();
								char argChar;

								// Collects characters up to the next '>', skipping every '='.
								// Without a '>', the argument runs to the end of the text, and a
								// tag that parses swallows the rest.
								for (; offset < l; offset++)
								{
									argChar = text[offset];
									switch (argChar)
									{
										case CHAR_VALUE_SEPORATOR:
										continue;
										case CHAR_BRACET_CLOSE:
										break;
										default:
										argument.Append(argChar);
										continue;
									}

									break;
								}

								bool caseError = false;

								Preset preset = presetActive.Clone();
								string strArgument = argument.ToString();

								switch (command)
								{
									case PresetCommand.Color:
									uint colorUint = 0;
									// Up to eight hex digits are read as RRGGBBAA, and fewer
									// digits fill from the low end. So "FF0000FF" gives opaque
									// red, while "FF" gives opaque black.
									caseError = (strArgument.Length == 0 || strArgument.Length > 8 || !uint.TryParse(strArgument, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out colorUint));

									if (!caseError)
									{
										Color32 color;
										color.r = (byte)((colorUint & 0xFF000000) >> 24);
										color.g = (byte)((colorUint & 0x00FF0000) >> 16);
										color.b = (byte)((colorUint & 0x0000FF00) >> 8);
										color.a = (byte)(colorUint & 0x000000FF);

										preset.SetColor(color);
									}
									break;

									case PresetCommand.Scale:
									float sizeValue;
									// Tries invariant culture first and then the current culture,
									// so a decimal comma also parses where the current culture
									// uses one.
									caseError = !float.TryParse(strArgument, NumberStyles.Float, CultureInfo.InvariantCulture, out sizeValue) && !float.TryParse(strArgument, out sizeValue);
									preset.scale = sizeValue;
									break;

									case PresetCommand.Font:
									caseError = argument.Length == 0;

									if (!caseError)
									{
										char type = argument[0];

										// Letters other than i and r are still accepted and push
										// an unchanged clone.
										switch (type)
										{
											case CHAR_FONT_ITALIC:
											preset.italic = true;
											break;

											case CHAR_FONT_REGULAR:
											preset.italic = false;
											break;
										}
									}
									break;

									case PresetCommand.Preset:

									Preset newPreset = null;
									int indexValue;

									caseError = !int.TryParse(strArgument, out indexValue);

									if (caseError)
									{
										break;
									}

									// The registered object itself becomes active, not a clone.
									caseError = !presetDic.TryGetValue(indexValue, out newPreset);

									if (!caseError)
									{
										preset = newPreset;
									}

									break;

									case PresetCommand.TagClose:
									caseError = presetStack.Count < 1;
									if (!caseError)
									{
										presetActive = presetStack.Pop();
									}
									break;

									default:
									caseError = true;
									break;
								}

								if (!caseError)
								{
									// Jump to the closing '>'; the loop's ++i moves past it.
									i = offset;

									if (command != PresetCommand.TagClose)
									{
										presetStack.Push(presetActive);
										presetActive = preset;
									}

									continue;
								}
							}
						}

						break;
				}

				// Every kept character, '\n' included, gets the preset in force.
				presets.Add(presetActive);
				textCut.Append(c);
			}

			text = textCut.ToString();

			return presets;
		}

		[Serializable]
		protected class Metrics
		{
			public float borderWidth;
			public float baseLine;
			public float ascender;
			public float descender;
			public float fontFullHeight;
		}

		/// <summary>
		/// Per-glyph style. scale multiplies glyph size and advance, italic slants the quad, and
		/// Color holds one color per quad corner in the same corner order as the vertex tables.
		/// </summary>
		[Serializable]
		public class Preset
		{
			public float scale;
			public bool italic;

			public Color32[] Color
			{
				get; private set;
			}

			public Preset()
			{
				scale = 1f;
				italic = false;
				Color = new Color32[] { new Color32(0xFF, 0xFF, 0xFF, 0xFF), new Color32(0xFF, 0xFF, 0xFF, 0xFF), new Color32(0xFF, 0xFF, 0xFF, 0xFF), new Color32(0xFF, 0xFF, 0xFF, 0xFF) };
			}

			public Preset Clone()
			{
				// MemberwiseClone would share the Color array, so a new one is made, and edits to
				// the clone leave the source unchanged.
				Preset newPreset = (Preset)MemberwiseClone();
				newPreset.Color = new Color32[] { Color[0], Color[1], Color[2], Color[3] };

				return newPreset;
			}

			public void SetColor(Color32 colorSolid)
			{
				Color[0] = colorSolid;
				Color[1] = colorSolid;
				Color[2] = colorSolid;
				Color[3] = colorSolid;
			}

			public void SetColor(Color32 colorTop, Color32 colorBottom)
			{
				Color[0] = colorTop;
				Color[1] = colorBottom;
				Color[2] = colorBottom;
				Color[3] = colorTop;
			}

			public void SetColor(Color32 cLeftTop, Color32 cLeftBottom, Color32 cRightBottom, Color32 colorRigthTop)
			{
				Color[0] = cLeftTop;
				Color[1] = cLeftBottom;
				Color[2] = cRightBottom;
				Color[3] = colorRigthTop;
			}
		}

		private enum PresetCommand
		{
			NONE,
			TagClose,
			Color,
			Scale,
			Font,
			Preset
		}

		/// <summary>
		/// Input for UpdateMesh. The shorter constructors fill in align 0, lineSpacing 1, no
		/// wrapping and DefaultOrthoSize. Every constructor divides the ortho size by
		/// OrthoSizeDevider, turns rich off and starts from a white preset.
		/// </summary>
		[Serializable]
		public struct Settings
		{
			static Settings()
			{
				DefaultOrthoSize = 10f;
				OrthoSizeDevider = 1f;
			}

			public static float DefaultOrthoSize { get; set; }
			public static float OrthoSizeDevider { get; set; }

			public Settings(string text, float lineWorldSize) : this(text, lineWorldSize, default(Vector3), 0f, 1f, 0f, DefaultOrthoSize)
			{
			}

			public Settings(string text, float lineWorldSize, Vector3 anchor) : this(text, lineWorldSize, anchor, 0f, 1f, 0f, DefaultOrthoSize)
			{
			}

			public Settings(string text, float lineWorldSize, Vector3 anchor, float align) : this(text, lineWorldSize, anchor, align, 1f, 0f, DefaultOrthoSize)
			{
			}

			public Settings(string text, float lineWorldSize, Vector3 anchor, float align, float lineSpacing) : this(text, lineWorldSize, anchor, align, lineSpacing, 0f, DefaultOrthoSize)
			{
			}

			public Settings(string text, float lineWorldSize, Vector3 anchor, float align, float lineSpacing, float lineMaxLength, float cameraOrthoSize)
			{
				this.lineMaxLength = lineMaxLength;
				this.lineSpacing = lineSpacing;
				this.align = align;
				this.anchor = anchor;
				this.lineWorldSize = lineWorldSize;
				this.text = text;
				this.cameraOrthoSize = cameraOrthoSize / OrthoSizeDevider;
				this.rich = false;
				this.preset = new Preset();
			}

			[SerializeField]
			public Vector3 anchor;
			[SerializeField]
			public float align;
			[SerializeField]
			public float lineWorldSize;
			[SerializeField]
			public float lineSpacing;
			[SerializeField]
			public float lineMaxLength;
			[SerializeField]
			public string text;
			[SerializeField]
			public bool rich;
			[SerializeField]
			public Preset preset;
			[SerializeField]
			public float cameraOrthoSize;
		}

		//***TAGS***
		//<c - color>
		//<s - scale>
		//<f - font>

		//<p - preset> - link to preset instance

		//<c=FFFFFFFF>COLOR</c>     //'=' can be erased
		//<s=2>SCALE</s>    //'=' can be erased
		//<f=r>REGULAR</f>   //'=' can be erased
		//<f=i>ITALIC</f>   //'=' can be erased
		//<p=20>PRESET</p>  //'=' can be erased

		private const char CHAR_BRACET_OPEN = '<';
		private const char CHAR_BRACET_CLOSE = '>';

		private const char CHAR_COLOR = 'c';
		private const char CHAR_SCALE = 's';
		private const char CHAR_PRESET = 'p';

		private const char CHAR_FONT = 'f';
		private const char CHAR_FONT_ITALIC = 'i';
		private const char CHAR_FONT_REGULAR = 'r';

		private const char CHAR_VALUE_SEPORATOR = '=';
		private const char CHAR_TAG_CLOSE = '/';

		private const float ITALIC_OFFSET = 0.1f;

		//Generator data
		[SerializeField]
		protected Metrics metrics;

		[SerializeField, HideInInspector]
		protected Mesh textMesh;

		[SerializeField, HideInInspector]
		protected string text;

		[SerializeField, HideInInspector]
		protected bool builded;

		/// <summary>
		/// Shared by every generator and read only while tags are parsed.
		/// </summary>
		private static Dictionary<int, Preset> presetDic = new Dictionary<int, Preset>();
		protected static readonly Vector2[] uv = { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) };
		protected static readonly Vector2[] uvFlipped = { new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) };
		private static readonly Vector3[] italicOffsets = { new Vector3(-ITALIC_OFFSET, 0), new Vector3(ITALIC_OFFSET, 0), new Vector3(ITALIC_OFFSET, 0), new Vector3(-ITALIC_OFFSET, 0) };
		private static readonly Vector3[] vertecies = { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) };

		[HideInInspector, SerializeField]
		protected int fontSize = 1;
		[SerializeField]
		private Settings prevSettings = new Settings();
	}
}
