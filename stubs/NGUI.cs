// NGUI (UI toolkit): a plain stand-in, written from its callers. Nothing is drawn; what a player would see
// (a label's text, a menu shown or hidden, a button turned on or off) is printed. Localization is a replacement
// that does the work: it reads Localization.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject _go, bool _state) {
		bool changed = _go.activeSelf != _state;
		_go.SetActive(_state);
		if (changed) Engine.Log("[ui] " + _go.name + (_state ? " shown" : " hidden"));
	}
}

// one side of a widget's anchoring: the offset in pixels
public class AnchorPoint {
	public int absolute;
}

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public void ResetAnchors() {}
	public void UpdateAnchors() {}
	public void MakePixelPerfect() {}
}

public class UILabel : UIWidget {
	string content = "";

	public string text {
		get { return content; }
		set {
			content = value;
			Engine.Log("[label] " + gameObject.name + ": " + (value ?? "").Replace("\n", "\\n"));
		}
	}
}

public class UISprite : UIWidget {}

public class UIButton : MonoBehaviour {
	public Color defaultColor;
	public Color hover;
	public Color pressed;
	bool on = true;

	public bool isEnabled {
		get { return on; }
		set {
			if (on == value) return;
			on = value;
			Engine.Log("[button] " + gameObject.name + (value ? " enabled" : " disabled"));
		}
	}
}

public class UIToggle : MonoBehaviour {
	public bool value;
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1;

	public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIScrollView : MonoBehaviour {
	public UIPanel panel;

	// back to the first page
	public void ResetPosition() {
		if (panel != null) panel.transform.localPosition = Vector3.zero;
	}
}

public class UICenterOnChild : MonoBehaviour {
	public Action<GameObject> onCenter;
}

public class UIGrid : MonoBehaviour {
	public float cellWidth;
	public float cellHeight;

	// nothing is laid out on a screen
	public void Reposition() {}
}

public class UIRoot : MonoBehaviour {
	public int manualHeight;

	public float pixelSizeAdjustment { get { return manualHeight / (float)Screen.height; } }
}

public class SpringPanel : MonoBehaviour {
	// no spring: the panel is at the target at once
	public static void Begin(GameObject _go, Vector3 _target, float _strength) {
		_go.transform.localPosition = _target;
	}
}

public static class Localization {
	static List<string[]> rows;
	static int column = 1;

	static Localization() {
		Engine.Resetting += () => column = 1;
	}

	public static string language {
		get { return Load().Count > 0 && column > 0 && column < rows[0].Length ? rows[0][column] : null; }
		set { column = Load().Count > 0 ? Array.IndexOf(rows[0], value) : -1; }
	}

	public static string Get(string _key) {
		Load();
		for (int i = 1; i < rows.Count; i++) {
			if (rows[i][0] == _key) return column > 0 && column < rows[i].Length && rows[i][column] != "" ? rows[i][column] : _key;
		}
		return _key;
	}

	static List<string[]> Load() {
		if (rows != null) return rows;
		rows = new List<string[]>();
		string path = Path.Combine(AppContext.BaseDirectory, "Localization.txt");
		if (!File.Exists(path)) return rows;
		foreach (string line in File.ReadAllLines(path)) {
			if (line.Trim() != "") rows.Add(Split(line));
		}
		return rows;
	}

	// one row: cells split at commas; a quoted cell may hold commas and doubled quotes; \n is a line break
	static string[] Split(string _line) {
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < _line.Length; i++) {
			char c = _line[i];
			if (quoted && c == '"' && i + 1 < _line.Length && _line[i + 1] == '"') { cell.Append('"'); i++; }
			else if (c == '"') quoted = !quoted;
			else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
			else cell.Append(c);
		}
		cells.Add(cell.ToString());
		return cells.ConvertAll(s => s.Replace("\\n", "\n")).ToArray();
	}
}
