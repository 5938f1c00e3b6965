/*
 * Applies a chosen sorting layer name and order to every Renderer on the same GameObject, in edit
 * mode as well as play mode. Both property setters store the value and push it to all renderers.
 * Awake and OnValidate reassign the serialized fields through those setters, so values loaded from
 * the scene and inspector edits both reach the renderers.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent( typeof( Renderer ) )]
public class SortingLayer : MonoBehaviour
{
	//--------------------------------
	// SortingLayerの表示名
	//--------------------------------
	[SortingLayerAttribute]
	[SerializeField]
	string				layerName = "Default";

	public string LayerName
	{
		get { return layerName; }
		set
		{
			layerName = value;
			foreach ( var renderer in GetComponents<Renderer>() )
			{
				renderer.sortingLayerName = layerName;
			}
		}
	}

	//--------------------------------
	// Prefab 駆動中にも更新可能なように
	//--------------------------------

	[SerializeField]
	int					orderInLayer = 0;

	private Renderer	_renderer;

	public int OrderInLayer
	{
		get { return orderInLayer; }
		set
		{
			orderInLayer = value;
			foreach ( var renderer in GetComponents<Renderer>() )
			{
				renderer.sortingOrder = orderInLayer;
			}
		}
	}

	void Awake()
	{
		LayerName		= layerName;
		OrderInLayer	= orderInLayer;
	}

	void OnValidate()
	{
		LayerName		= layerName;
		OrderInLayer	= orderInLayer;
	}

}


//--------------------------------
// 表示名を表示する用の属性
//--------------------------------
class SortingLayerAttribute : PropertyAttribute { }
