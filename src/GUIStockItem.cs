/*
 * One stock list entry: setting count also rewrites its number label, and DestroyThis removes the
 * entry's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GUIStockItem : MonoBehaviour
{
	public Image graphic;
	public TMP_Text number;
	private int _count;
	public int count
	{ 
		get {return _count;}
		set
		{
			_count = value;
			number.text = _count.ToString();
		}
	}

	public Animator animator;

	public void DestroyThis()
	{
		Destroy(gameObject);
	}
}
