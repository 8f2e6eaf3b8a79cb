/*
 * Typewriter effect: Start raises the count of visible characters by one every timePerCharacter
 * seconds until all are shown, and Skip stops that and shows everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TMP_Reveal : MonoBehaviour
{
	public TMP_Text text;
	public float timePerCharacter = 0.05f;

	private void Reset() 
	{ 
		text = GetComponent<TMP_Text>();
	}

	private IEnumerator Start()
	{
		int counter = 0;
		while (counter <= text.textInfo.characterCount)
		{
			int visibleCount = counter % (text.textInfo.characterCount + 1);
			text.maxVisibleCharacters = visibleCount;
			counter++;

			yield return new WaitForSeconds(timePerCharacter);
		}
	}

	/// <summary>
	/// True until every character is visible.
	/// </summary>
	public bool IsPlaying { get { return text.maxVisibleCharacters != text.textInfo.characterCount; }}

	public void Skip() 
	{ 
		StopAllCoroutines(); 
		text.maxVisibleCharacters = text.textInfo.characterCount;
	}
}
