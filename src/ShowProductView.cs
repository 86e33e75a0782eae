/*
 * Declares a MonoBehaviour with one static method that takes a product id string.
 */
using UnityEngine;

public class ShowProductView : MonoBehaviour 
{
	public static void ShowStoreProductView(string myProductId)
	{
	}
}
