/*
 * Keeps one object pool per prefab, so rooms, cubes, background items and door triggers are reused
 * rather than created and destroyed each time. Start builds every pool from its Inspector-assigned
 * prefab and a fixed size. After that, callers take objects with a getX method and hand them back
 * with the matching returnX method, or through returnObject and its numeric type code. The pool
 * fields stay null until Start has run, so no get or return call may come earlier.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour {
	
	// object pools
	private IPool<GameObject> poolRoom1;
	/// <summary>
	/// All five room pools are built with roomPoolSize, so each is given the same size, 2.
	/// </summary>
	private IPool<GameObject> poolRoom2;
	private IPool<GameObject> poolRoom3;
	private IPool<GameObject> poolRoom4;
	private IPool<GameObject> poolRoom5;
	
	private IPool<GameObject> poolCube1;
	private IPool<GameObject> poolCube2;
	private IPool<GameObject> poolCubeAndWall1;
	
	private IPool<GameObject> poolBackgroundItem1;
	
	/// <summary>
	/// Door triggers and fx door triggers live in separate pools, and an object must go back to the
	/// pool it came from.
	/// </summary>
	private IPool<GameObject> poolDoorTriggers;
	private IPool<GameObject> poolFxDoorTriggers;
	
	
	// prefabs
	public GameObject prefabRoom1;
	/// <summary>
	/// These are public so Unity can set them in the Inspector; each must be assigned before Start,
	/// since its pool is built from it.
	/// </summary>
	public GameObject prefabRoom2;
	public GameObject prefabRoom3;
	public GameObject prefabRoom4;
	public GameObject prefabRoom5;
	public GameObject prefabCube1;
	public GameObject prefabCube2;
	public GameObject prefabCubeAndWall1;
	public GameObject prefabBackgroundItem1;
	public GameObject prefabDoorTrigger;
	public GameObject prefabFxDoorTrigger;
		
	// pool sizes
	private int roomPoolSize = 2;
	/// <summary>
	/// Each size becomes the second constructor argument of the matching pool in Start; for
	/// example, the background item pool gets 82 while the cube-and-wall pool gets 2.
	/// </summary>
	private int cubePoolSize = 5;	
	private int cube2PoolSize = 12;	
	private int cubeAndWallPoolSize = 2;		
	private int backgroundItemPoolSize = 82;
	private int doorTriggerPoolSize = 3;
	private int fxDoorTriggerPoolSize = 3;
	
	// Use this for initialization
	void Start() {
		
		// create object pools
		poolRoom1 = new GameObjectPool(prefabRoom1, roomPoolSize, null);
		// Each pool pairs one prefab with one size field, as poolRoom1 does above. Because this
		// runs in Start, a component calling the get methods from its own Awake would find the
		// pools still null.
		poolRoom2 = new GameObjectPool(prefabRoom2, roomPoolSize, null);		
		poolRoom3 = new GameObjectPool(prefabRoom3, roomPoolSize, null);		
		poolRoom4 = new GameObjectPool(prefabRoom4, roomPoolSize, null);		
		poolRoom5 = new GameObjectPool(prefabRoom5, roomPoolSize, null);		
		poolCube1 = new GameObjectPool(prefabCube1, cubePoolSize, null);	
		poolCube2 = new GameObjectPool(prefabCube2, cube2PoolSize, null);	
		poolCubeAndWall1 = new GameObjectPool(prefabCubeAndWall1, cubeAndWallPoolSize, null);	
		poolBackgroundItem1 = new GameObjectPool(prefabBackgroundItem1, backgroundItemPoolSize, null);	
		poolDoorTriggers = new GameObjectPool(prefabDoorTrigger, doorTriggerPoolSize, null);	
		poolFxDoorTriggers = new GameObjectPool(prefabFxDoorTrigger, fxDoorTriggerPoolSize, null);	
		
	}
	
	/// <summary>
	/// Maps a numeric type code to its pool: 1 to 5 are rooms, 51 is the door trigger, 101 to 103
	/// are the cubes and cube-and-wall, and 1001 is the background item. Any other code matches no
	/// case and the call does nothing. Fx door triggers have no code here and go back only through
	/// returnFxDoorTrigger.
	/// </summary>
	public void returnObject(int _type, GameObject _object) {
		switch (_type) {
		case 1:
			returnRoom1(_object);
			break;
		case 2:
			returnRoom2(_object);
			break;
		case 3:
			returnRoom3(_object);
			break;
		case 4:
			returnRoom4(_object);
			break;
		case 5:
			returnRoom5(_object);
			break;
		case 51:
			returnDoorTrigger(_object);
			break;
		case 101:
			returnCube1(_object);
			break;
		case 102:
			returnCube2(_object);
			break;
		case 103:
			returnCubeAndWall1(_object);
			break;
		case 1001:
			returnBackgroundItem1(_object);
			break;
		}
	}
	
	// room 1 functions
	public GameObject getRoom1() {
		// Each get method forwards to its pool's Get. The object it returns belongs to that pool
		// and should come back through the paired method, for example getCube2 with returnCube2 or
		// returnObject(102, ...).
		return poolRoom1.Get();
	}
	
	public void returnRoom1(GameObject _gameObject) {
		poolRoom1.Return(_gameObject);
	}
	
	// room 2 functions
	public GameObject getRoom2() {
		return poolRoom2.Get();
	}
	
	public void returnRoom2(GameObject _gameObject) {
		poolRoom2.Return(_gameObject);
	}	
	
	// room 3 functions
	public GameObject getRoom3() {
		return poolRoom3.Get();
	}
	
	public void returnRoom3(GameObject _gameObject) {
		poolRoom3.Return(_gameObject);
	}
	
	// room 4 functions
	public GameObject getRoom4() {
		return poolRoom4.Get();
	}
	
	public void returnRoom4(GameObject _gameObject) {
		poolRoom4.Return(_gameObject);
	}
	
	// room 5 functions
	public GameObject getRoom5() {
		return poolRoom5.Get();
	}
	
	public void returnRoom5(GameObject _gameObject) {
		poolRoom5.Return(_gameObject);
	}	
	
	// cube 1 functions
	public GameObject getCube1() {
		return poolCube1.Get();
	}

	public void returnCube1(GameObject _gameObject) {
		poolCube1.Return(_gameObject);
	}
	
	// cube 2 functions
	public GameObject getCube2() {
		return poolCube2.Get();
	}

	public void returnCube2(GameObject _gameObject) {
		poolCube2.Return(_gameObject);
	}
	
	// cube and wall 1 functions
	public GameObject getCubeAndWall1() {
		return poolCubeAndWall1.Get();
	}
	
	public void returnCubeAndWall1(GameObject _gameObject) {
		poolCubeAndWall1.Return(_gameObject);
	}

	// background item 1 functions
	public GameObject getBackgroundItem1() {
		return poolBackgroundItem1.Get();
	}
		
	public void returnBackgroundItem1(GameObject _gameObject) {
		poolBackgroundItem1.Return(_gameObject);
	}
	
	// door trigger
	public GameObject getDoorTrigger() {
		return poolDoorTriggers.Get();
	}	
	
	public void returnDoorTrigger(GameObject _gameObject) {
		poolDoorTriggers.Return(_gameObject);
	}
	
	// fx door trigger
	public GameObject getFxDoorTrigger() {
		// Fx door triggers have their own pool of size 3, separate from the plain door triggers.
		return poolFxDoorTriggers.Get();
	}
	
	public void returnFxDoorTrigger(GameObject _gameObject) {
		poolFxDoorTriggers.Return(_gameObject);
	}
	
}
