/*
 * A sign whose text comes from a sentence key in an XML asset, looked up through Langs. The speech
 * bubble is sized to that text shortly after Start and shown only while a collider tagged
 * Character is inside the trigger.
 */
using UnityEngine;

using System;
using System.Xml;

public class HelpSign : MonoBehaviour {

	public TextAsset XMLConversation;
	public tk2dTextMesh myTextMesh;
	public tk2dSlicedSprite myBubbleSpr;

	void Start()
	{
		if(myTextMesh)
		{
			loadXMLText();
		}

		// Runs 0.1 s later so the measurement uses the text set in Start.
		Invoke("AdjustBubbleSize", 0.1f);

	}

	private void loadXMLText()
	{
		TextAsset file = XMLConversation;

		if (file == null)
		{
			Debug.LogError("> HELP SIGN : El cartel tiene el XMLText vacio o no es un .xml!");
			return;
		}

		XmlDocument xmldoc = new XmlDocument();
		// External DTDs and entities are not resolved.
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(file.text);
		// The root element must be named "message", with a "string" child holding the key.
		XmlNode curNode = xmldoc.SelectSingleNode("message");

		if (curNode == null)
		{
		        Debug.LogError("> Sign : Formato de xml incorrecto, no se encuentra el idioma seleccionado!");
		        return;
		}

		XmlNode textNode = curNode.SelectSingleNode("string");

		if (textNode == null)
		{
		        Debug.LogError("> Sign : Formato de xml incorrecto, no se encuentan el texto");
		        return;
		}
	
		int key = 0;
		// If parsing fails, key stays 0 and sentence 0 is shown.
		Int32.TryParse(textNode.InnerText, out key);
		myTextMesh.text = Langs.getSentence(key);
	}

	//-------------------------------------
	private void AdjustBubbleSize()
	{		
		Bounds textBounds = myTextMesh.GetEstimatedMeshBoundsForString(myTextMesh.text);
		// Converts bounds to pixels with padding. Example: text of 1.2 × 0.4 gives a 150 × 60
		// bubble.
		Vector2 bubbleSize = new Vector2(Mathf.Round(textBounds.size.x * 100.0f + 30.0f), Mathf.Round(textBounds.size.y * 100.0f + 20.0f));

		myBubbleSpr.dimensions = bubbleSize;
    }


    //################################################################################
    void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag.StartsWith("Character"))
		{
			myBubbleSpr.gameObject.SetActive(true);
		}
	}

	//---------------------------------------
	void OnTriggerExit2D(Collider2D collider)
	{
		if(collider.tag.StartsWith("Character"))
		{
			myBubbleSpr.gameObject.SetActive(false);
		}
	}

}
