// Stand-in for the painting engine's ContourDrawable (a letter or character contour the child paints): where its user painting is saved, and the painting's average colour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class ContourDrawable : MonoBehaviour {

	[Serializable]
	public class DerivInfo {
		/// <summary>
		/// Path of the user painting under Application.persistentDataPath, without extension.
		/// </summary>
		public string SrcPath = "";
	}

	public DerivInfo deriv_info = new DerivInfo();

	/// <summary>
	/// Average colour of what the child has painted; the painting engine keeps it up to date.
	/// </summary>
	public Color32 AverageColor = new Color32(255, 255, 255, 255);

	bool _userPaintingLoaded;

	/// <summary>
	/// True when a user painting was found by the last load: the drawable's Start or
	/// ForceLoadUserPainting. A drawable that has not started yet reports false.
	/// </summary>
	public bool UserPaintingExists {
		get { return _userPaintingLoaded; }
	}

	/// <summary>
	/// The painting file: &lt;persistentDataPath&gt;/&lt;SrcPath&gt;.png.
	/// </summary>
	string PaintingFile {
		get { return Path.Combine(Application.persistentDataPath, deriv_info.SrcPath + ".png"); }
	}

	void Start() {
		ForceLoadUserPainting();
	}

	/// <summary>
	/// Loads the user painting now, whether or not the drawable is active or has started; a painting
	/// this engine saved gives back its colour.
	/// </summary>
	public void ForceLoadUserPainting() {
		_userPaintingLoaded = File.Exists(PaintingFile);
		byte[] png = _userPaintingLoaded ? File.ReadAllBytes(PaintingFile) : new byte[0];
		if (png.Length == PngLength) AverageColor = new Color32(png[PixelOffset], png[PixelOffset + 1], png[PixelOffset + 2], png[PixelOffset + 3]);
	}

	/// <summary>
	/// What the child's strokes do: the drawable is painted in one colour, and the painting is saved.
	/// </summary>
	public void Paint(Color32 color) {
		AverageColor = color;
		Directory.CreateDirectory(Path.GetDirectoryName(PaintingFile));
		File.WriteAllBytes(PaintingFile, Png(color));
		_userPaintingLoaded = true;
	}

	// The saved painting: a 1x1 PNG of its colour, the pixel in a zlib stored block.
	const int PngLength = 73, PixelOffset = 49;

	static byte[] Png(Color32 c) {
		var png = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
		byte[] pixel = { 0, c.r, c.g, c.b, c.a };
		uint a = 1, b = 0;
		foreach (byte x in pixel) { a = (a + x) % 65521; b = (b + a) % 65521; }
		Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
		Chunk(png, "IDAT", new byte[] { 0x78, 0x01, 1, 5, 0, 0xFA, 0xFF }.Concat(pixel).Concat(BigEndian(b << 16 | a)).ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(List<byte> png, string type, byte[] data) {
		byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte x in body) {
			crc ^= x;
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
		}
		png.AddRange(BigEndian((uint)data.Length));
		png.AddRange(body);
		png.AddRange(BigEndian(~crc));
	}

	static byte[] BigEndian(uint v) {
		return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
	}
}
