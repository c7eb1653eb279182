using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of a prefab. Get activates a kept copy, or makes one more when none is left, so
/// it never returns null. The copies sit under the given parent, or at the scene's root when it is null.
/// </summary>
public class GameObjectPool : IPool<GameObject> {
	
	private GameObject prefab;
	private Transform parent;
	private Stack<GameObject> kept = new Stack<GameObject>();
	
	public GameObjectPool(GameObject _prefab, int _size, Transform _parent) {
		prefab = _prefab;
		parent = _parent;
		for(int i = 0; i < _size; i++) {
			kept.Push(Create());
		}
	}
	
	private GameObject Create() {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent;
		go.SetActive(false);
		return go;
	}
	
	public GameObject Get() {
		GameObject go = kept.Count > 0 ? kept.Pop() : Create();
		go.SetActive(true);
		return go;
	}
	
	public void Return(GameObject _gameObject) {
		_gameObject.SetActive(false);
		kept.Push(_gameObject);
	}
}
