using UnityEngine;
using System;
using System.Collections.Generic;

#if UNITY_4_3 || UNITY_4_4 || UNITY_4_5
#error Old version Unity. You must use version Unity 4.6
#endif

[ExecuteInEditMode]
public class TextLabel : MonoBehaviour
{
	public Font font;
	public float characterSize;
	public string text = string.Empty;
	
	public List<TextMesh> TextMeshes = new List<TextMesh>();
	public List<TextMesh> TextMeshesShadow = new List<TextMesh>();

	public float shadowOffset = 0.01f;	
	
	void Check ()
	{
		if (TextMeshes.Count == 0)
		{
			var texts = gameObject.GetComponentsInChildren<TextMesh>();
			foreach (var textMesh in texts)
			{
			    TextMeshes.Add(textMesh);
			    if (font == null)
			    {
                    font = textMesh.font;
			    }
			}
		}
		
		if (characterSize > 0)
		{
			foreach (TextMesh tMesh in TextMeshes)
			{
                if (tMesh != null)
                {
                    tMesh.font = font;
                    tMesh.GetComponent<MeshRenderer>().material = font.material;
                    tMesh.characterSize = characterSize;
                }
			}
		}

        // Ensure that compoment RendererSortLayerScript in same object with sortingLayerName setted in all sub components.
        var layerScript = GetComponent<RendererSortLayerScript>();
        if (layerScript != null)
        {
            foreach (var sortLayerCompoment in GetComponentsInChildren<RendererSortLayerScript>())
            {
                sortLayerCompoment.sortingLayerName = layerScript.sortingLayerName;
            }
        }

		if (TextMeshesShadow.Count > 0)
		{
			TextMeshesShadow[0].transform.localPosition = new Vector3(shadowOffset, shadowOffset, 0);
			TextMeshesShadow[1].transform.localPosition = new Vector3(-shadowOffset, -shadowOffset, 0);
			TextMeshesShadow[2].transform.localPosition = new Vector3(shadowOffset, -shadowOffset, 0);
			TextMeshesShadow[3].transform.localPosition = new Vector3(-shadowOffset, shadowOffset, 0);
			TextMeshesShadow[4].transform.localPosition = new Vector3(shadowOffset, 0, 0);
			TextMeshesShadow[5].transform.localPosition = new Vector3(0, shadowOffset, 0);
			TextMeshesShadow[6].transform.localPosition = new Vector3(-shadowOffset, 0, 0);
			TextMeshesShadow[7].transform.localPosition = new Vector3(0, -shadowOffset, 0);
		}
	}
	
	void Awake ()
	{
		Check();
	}
	
	public void SetText(int newText)
	{
		if ((text != newText.ToString()) || !Application.isPlaying)
		{
			text =  PrepareText(newText.ToString());
			foreach (TextMesh tMesh in TextMeshes)
			{
                if (tMesh != null)
                {
                    tMesh.text = text;
                }
			}
		}
	}
	
	public void SetColor(Color newColor)
	{
		foreach (TextMesh tMesh in TextMeshes)
		{
            if (tMesh != null)
            {
                tMesh.color = newColor;
            }
		}
	}
	
	string PrepareText (string rawText)
	{
		return rawText.Replace("\\n", "\n");
	}
	
	public void SetText (string newText)
	{
		if ((text != newText) || !Application.isPlaying)
		{
			text = PrepareText (newText);
			foreach (TextMesh tMesh in TextMeshes) 
			{
                if (tMesh != null)
                {
                    tMesh.text = text;
                }
			}
		}
	}

    public void Disable()
    {
        foreach (TextMesh tMesh in TextMeshes)
        {
            tMesh.GetComponent<Renderer>().enabled = false;
        }
    }

    public void Enable()
    {
        foreach (TextMesh tMesh in TextMeshes)
        {
            tMesh.GetComponent<Renderer>().enabled = true;
        }
    }
}
