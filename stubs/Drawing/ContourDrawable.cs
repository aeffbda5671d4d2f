// Stand-in for the painting engine's ContourDrawable (a letter or character contour the child paints): where its user painting is saved, and the painting's average colour.
using System;
using System.IO;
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
	/// Loads the user painting now, whether or not the drawable is active or has started.
	/// </summary>
	public void ForceLoadUserPainting() {
		_userPaintingLoaded = File.Exists(PaintingFile);
	}
}
