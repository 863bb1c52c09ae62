using UnityEngine;

// Textos fijos de una escena o menú: les vuelve a poner su traducción al cambiar de idioma
public class Translator : MonoBehaviour
{
	public tk2dTextMesh[] texts;
	public string[] keys;		// Clave de Langs._tr de cada texto (vacía: el texto puesto en el editor)

	public void Translate()
	{
		if (keys == null || keys.Length < texts.Length)
			System.Array.Resize(ref keys, texts.Length);

		for (int i = 0; i < texts.Length; i++)
		{
			if (!texts[i])
				continue;

			if (string.IsNullOrEmpty(keys[i]))
				keys[i] = texts[i].text;

			texts[i].text = Langs._tr(keys[i]);
		}
	}
}
