// Stand-in for NGUI's widgets and containers (UIWidget, UILabel, UISprite, UITexture, UIPanel, UIScrollView): holders of what the menus set, nothing drawn (NGUI is not available here).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIScrollView : MonoBehaviour { }
