/*
 * Category container in the stock list, exposing its grid layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIStockCategory : MonoBehaviour
{
	public GridLayoutGroup grid;
}
