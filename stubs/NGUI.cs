// Stand-in for the NGUI plug-in's label, sprite and toggle widgets and its panel manager: no
// drawing, only the values the scripts set. The panel manager's child objects are its panels.
using UnityEngine;

public class UILabel : MonoBehaviour {
  public string text = string.Empty;
  public float alpha = 1f;
}

public class UISprite : MonoBehaviour {
  public Color color;
}

public class UIToggle : MonoBehaviour {
  public bool value;
}

public class UIPanelManager : MonoBehaviour {
  /// <summary>Hides every other panel, then shows panel index.</summary>
  public void BringInImmediate(int index) {
    for (int i = 0; i < transform.childCount; i++) {
      if (i != index) transform.GetChild(i).gameObject.SetActive(false);
    }
    transform.GetChild(index).gameObject.SetActive(true);
  }

  public void DismissImmediate() {
    for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(false);
  }
}
