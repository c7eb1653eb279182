/*
 * Runs one pooled room tile from activation to its return to the pool. Activate resets the floor,
 * fills type 1 rooms with a cube pattern and places one pooled door trigger; TweenIn then raises
 * the room and starts its cubes when the move ends. PlayerEnteredRoom starts RoomDeathTimer, which
 * blinks the floor and then calls TweenOut; TweenOut sinks the room and ends in Deactivate, which
 * releases cubes and triggers back to their pools. The alive flag gates the entry, trigger and
 * tween-out paths so that late callbacks after Deactivate do nothing, and the static events report
 * door, tween and shot positions to every subscriber.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 Room

 Activate(int, int)
 Deactivate()

 GetTriggerPosition(bool)
 CreateCubePattern(int)


 TweenIn()
 TweenInFinished()

 cubeShooter()

 TweenOut()
 TweenOutFinished()

 waitBeforeDeactivate()

 ReturnType()
 SetIndex(int)

 PlayerEnteredRoom()
 PlayerTouchedDoorTrigger(Vector3)

 RoomDeathTimer()

*/

public class RoomScript : MonoBehaviour
{
    /// <summary>
    /// Cached reference to this component, passed to each door trigger so it can call back into
    /// this room.
    /// </summary>
    RoomScript roomScript;
    private float tweenInY;
    private float tweenOutY;


    /// <summary>
    /// Room layout id: it selects the floor setup, the door trigger table and the death timer
    /// duration, and it is the key used when the room is returned to the pool.
    /// </summary>
    public int type;
    /// <summary>
    /// Set through SetIndex; index 1 forces the door trigger to the centre slot, and the value is
    /// reported by OnPlayerActivatedDoor.
    /// </summary>
    private int index;
    /// <summary>
    /// Set by the first PlayerEnteredRoom after Activate so the death timer starts only once per
    /// activation.
    /// </summary>
    private bool floorTriggerHit;
    private bool timerRunning;
    private bool alive;
    private bool animatingFloor;
    private bool animatingFloorWithCoroutine;
    private bool shooting;

    /// <summary>
    /// Set only by cube pattern 3; it makes TweenInFinished start cubeShooter.
    /// </summary>
    private bool activateCubePhysics;

    public GameObject Floor;
    public MeshRenderer FloorMeshRenderer;
    public MeshCollider FloorMeshCollider;
    public GameObject cubeContainer;

    private GameObject[] FloorTriggers;
    /// <summary>
    /// Door trigger touches still needed before OnPlayerActivatedDoor fires; loaded from Activate's
    /// first argument.
    /// </summary>
    private int floorTriggersLeft;

    public GameObject[] arrayFloorParts;
    public MeshRenderer[] arrayFloorPartsMeshRenderers;
    public MeshCollider[] arrayFloorPartsMeshColliders;

    /// <summary>
    /// Duration in seconds of both the rise in TweenIn and the sink in TweenOut.
    /// </summary>
    private float animationTime = 0.5f;

    private GameObject cubeParent;
    private GameObject[] Cubes;

    /// <summary>
    /// Handle to the rotation sound; when its Get returns null, the code treats the earlier audio
    /// object as gone and plays a new one.
    /// </summary>
    private PoolableReference<AudioObject> soundWallRotate;

    /// <summary>
    /// Local door trigger positions; in this table and the next, and in doorTriggerPositions5,
    /// entry 0 is the centre and the other six surround it.
    /// </summary>
    private Vector3[] doorTriggerPositions1 = {
        new Vector3(0.0f, 1.3f, 0.0f),
        new Vector3(0.0f, 1.3f, 2.4f),
        new Vector3(2.1f, 1.3f, 1.25f),
        new Vector3(2.1f, 1.3f, -1.25f),
        new Vector3(0.0f, 1.3f, -2.4f),
        new Vector3(-2.1f, 1.3f, -1.25f),
        new Vector3(-2.1f, 1.3f, 1.25f)
    };

    private Vector3[] doorTriggerPositions2 = {
        new Vector3(0.0f, 1.85f, 0.0f),
        new Vector3(1.05f, 1.6f, 1.9f),
        new Vector3(2.2f, 1.6f, 0.0f),
        new Vector3(1.05f, 1.6f, -1.9f),
        new Vector3(-1.05f, 1.6f, -1.9f),
        new Vector3(-2.2f, 1.6f, 0.0f),
        new Vector3(-1.05f, 1.6f, 1.9f)
    };

    /// <summary>
    /// Six ring positions with no centre entry, so type 4 rooms never get a centred trigger.
    /// </summary>
    private Vector3[] doorTriggerPositions4 = {
        new Vector3(1.05f, 1.3f, 1.9f),
        new Vector3(2.2f, 1.3f, 0.0f),
        new Vector3(1.05f, 1.3f, -1.9f),
        new Vector3(-1.05f, 1.3f, -1.9f),
        new Vector3(-2.2f, 1.3f, 0.0f),
        new Vector3(-1.05f, 1.3f, 1.9f)
    };

    private Vector3[] doorTriggerPositions5 = {
        new Vector3(0.0f, 1.3f, 0.0f),
        new Vector3(0.0f, 1.3f, 2.17f),
        new Vector3(1.9f, 1.3f, 1.14f),
        new Vector3(1.9f, 1.3f, -1.05f),
        new Vector3(0.0f, 1.3f, -2.17f),
        new Vector3(-1.9f, 1.3f, -1.05f),
        new Vector3(-1.9f, 1.3f, 1.14f)
    };

    public delegate void PlayerActivatedDoor(int roomIndex);
    /// <summary>
    /// The events are static, so every subscriber hears every room; each is raised only after a
    /// null check, so having no listeners is allowed.
    /// </summary>
    public static event PlayerActivatedDoor OnPlayerActivatedDoor;
    public delegate void PlayerActivatedDoorTrigger(Vector3 _position);
    public static event PlayerActivatedDoorTrigger OnPlayerActivatedDoorTrigger;
    public delegate void RoomTweenIn(Vector3 _position);
    public static event RoomTweenIn OnRoomTweenIn;
    public delegate void RoomTweenOut(Vector3 _position);
    public static event RoomTweenOut OnRoomTweenOut;
    public delegate void CubeShot(Vector3 _position);
    public static event CubeShot OnCubeShot;

    void Awake()
    {
        roomScript = GetComponent<RoomScript>();
        alive = false;
    }

    private void Start()
    {
        // The sink target sits 20 units below the game manager's deactivate limit, so a room that
        // has tweened out is below that limit.
        tweenOutY = Manager.instance.gameManager.getDeactivateLimit() - 20.0f;
    }

    /// <summary>
    /// Prepares a pooled room for reuse: resets per-activation state, re-enables the floor that
    /// TweenOut and RoomDeathTimer turn off, builds the cube pattern and attaches a fresh door
    /// trigger. alive is set last, so entry and trigger callbacks are ignored until setup is done.
    /// </summary>
    public void Activate(int _amountTriggers, int _cubePattern)
    {
        activateCubePhysics = floorTriggerHit = false;
        floorTriggersLeft = _amountTriggers;

        // Patterns 3 and 4 leave the container rotated by their endless spin, so its rotation is
        // reset before new cubes are placed.
        cubeContainer.transform.rotation = Quaternion.Euler(Vector3.zero);
        // Cleared so that a room without a cube pattern does not keep the previous activation's
        // array.
        Cubes = null;

        // Type 4 floors are split into parts with their own renderers and colliders; every other
        // type uses the single floor mesh.
        if (type == 4 && arrayFloorParts.Length > 0)
        {
            for (int i = 0; i < arrayFloorParts.Length; i++)
            {
                arrayFloorPartsMeshColliders[i].enabled = true;
                arrayFloorPartsMeshRenderers[i].enabled = true;
            }
        }
        else
        {
            FloorMeshCollider.enabled = true;
            FloorMeshRenderer.enabled = true;
        }

        // Only type 1 rooms get cube patterns; a pattern of 0 or less leaves the room empty.
        if (type == 1 && _cubePattern > 0)
        {
            CreateCubePattern(_cubePattern);
        }

        GameObject doorTriggerGO = Manager.instance.poolManager.getDoorTrigger();
        DoorTriggerScript doorTriggerScript = doorTriggerGO.GetComponent<DoorTriggerScript>();
        doorTriggerGO.transform.position = Vector3.zero;
        doorTriggerScript.Activate(roomScript);
        // The trigger is parented before its localPosition is set, so the table offset is measured
        // from this room.
        doorTriggerGO.transform.parent = transform;
        // Patterns 3 and 4 put their rotating pieces at the room centre, so the trigger is told to
        // avoid the centre slot.
        if (type == 1 && (_cubePattern == 3 || _cubePattern == 4))
        {
            doorTriggerGO.transform.localPosition = GetTriggerPosition(false);
        }
        else
        {
            doorTriggerGO.transform.localPosition = GetTriggerPosition(true);
        }

        alive = true;
    }

    /// <summary>
    /// Returns the room and its contents to the pools. alive is cleared first so
    /// waitBeforeDeactivate, RoomDeathTimer and TweenOut see the room as gone, and the container
    /// spin and any floor animation are stopped before the children are released.
    /// </summary>
    public void Deactivate()
    {
        alive = false;

        if (LeanTween.isTweening(cubeContainer))
        {
            LeanTween.cancel(cubeContainer);
        }

        if (animatingFloor)
        {
            StopFloorAnimations();
        }

        // Children are copied into a list first, so each Deactivate call runs over a fixed
        // snapshot and not the live child enumeration.
        List<Transform> lChildren = new List<Transform>(cubeContainer.transform.childCount);
        foreach (Transform child in cubeContainer.transform)
        {
            lChildren.Add(child);
        }
        foreach (Transform child in lChildren)
        {
            CubeScript cubeScript = child.GetComponent<CubeScript>();
            cubeScript.Deactivate();
        }

        // Only children on layer 15 are treated as door triggers, and each is expected to carry a
        // DoorTriggerScript.
        List<Transform> lChildren2 = new List<Transform>(transform.childCount);
        foreach (Transform child in transform)
        {
            if (child.gameObject.layer == 15)
            {
                lChildren2.Add(child);
            }
        }
        foreach (Transform child in lChildren2)
        {
            if (child.gameObject.layer == 15)
            {
                DoorTriggerScript doorTriggerScript = child.GetComponent<DoorTriggerScript>();
                doorTriggerScript.Deactivate();
            }
        }



        Cubes = null;

        // The room is detached from any parent before it goes back to the pool under its type key.
        transform.parent = null;
        Manager.instance.poolManager.returnObject(type, gameObject);
    }

    /// <summary>
    /// Picks a local door trigger offset. Random.Range with int arguments excludes its upper bound,
    /// so a start of 1 skips the centre entry: Random.Range(1, 7) gives slots 1 to 6. Index 1
    /// always gets the centre of doorTriggerPositions1. When _centerOk is false, a ring slot of
    /// that table is used whatever the type. Otherwise type 1 and type 2 may get their centre,
    /// types 3 and 5 never do, and type 4 picks from its six ring slots. Any other type returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetTriggerPosition(bool _centerOk)
    {
        Vector3 position = Vector3.zero;

        if (index == 1)
        {
            position = doorTriggerPositions1[0];
        }
        else if (!_centerOk)
        {
            position = doorTriggerPositions1[Random.Range(1, (doorTriggerPositions1.Length))];
        }
        else
        {
            switch (type)
            {
                case 1:
                    position = doorTriggerPositions1[Random.Range(0, (doorTriggerPositions1.Length))];
                    break;

                case 2:
                    position = doorTriggerPositions2[Random.Range(0, (doorTriggerPositions2.Length))];
                    break;

                case 3:
                    position = doorTriggerPositions5[Random.Range(1, (doorTriggerPositions5.Length))];
                    break;

                case 4:
                    position = doorTriggerPositions4[Random.Range(0, (doorTriggerPositions4.Length))];
                    break;

                case 5:
                    position = doorTriggerPositions1[Random.Range(1, (doorTriggerPositions1.Length))];
                    break;
            }
        }

        return position;
    }


    /// <summary>
    /// Builds one of the numbered cube layouts inside cubeContainer and records the pieces in
    /// Cubes. Patterns 1, 2 and 5 to 12 use kinematic, gravity-free pieces from getCube1 and hand
    /// the movement to CubeScript through a pattern id and a slot. Patterns 3 and 4 instead spin
    /// the whole container. Any other value creates nothing and leaves Cubes null.
    /// </summary>
    private void CreateCubePattern(int _pattern)
    {
        if (_pattern == 1)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            cs.SetPattern(1);
            // The second argument of SetPatternPosition is the slot within the pattern; pattern 2
            // uses slots 1 and 4 for its two pieces, which sit on opposite sides.
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
        else if (_pattern == 2)
        {
            Cubes = new GameObject[2];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            cs.SetPattern(1);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube1();
            cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, -2.4f);
            cs.SetPattern(1);
            cs.SetPatternPosition(4);
            cs.AnimatePattern();
            Cubes[1] = cubeGO;
        }
        else if (_pattern == 3)
        {
            // Pattern 3 is the only layout that enables shooting, and it fills all six slots that
            // cubeShooter picks from.
            activateCubePhysics = true;
            Cubes = new GameObject[6];
            GameObject cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            // The six pieces share the centre and differ only in yaw: 30, 90, 150, -150, -90 and
            // -30 degrees, which are 60 degrees apart.
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, 30.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[0] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[1] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, 150.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[2] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, -150.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[3] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, -90.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[4] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube2();
            cubeGO.GetComponent<MeshRenderer>().enabled = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, -30.0f, 0.0f));
            cubeGO.transform.localScale = Vector3.one;
            Cubes[5] = cubeGO;

            // Picks the spin direction: a draw in [0, 1] gives +360 degrees and a draw below 0
            // gives -360, so each direction comes up about half the time.
            float d = Random.Range(-1.0f, 1.0f) >= 0.0f ? 360.0f : -360.0f;
            // One full turn every 2 seconds, repeated forever (setRepeat(-1)); Deactivate cancels
            // it through the container.
            LeanTween.rotateAroundLocal(cubeContainer, Vector3.up, d, 2.0f).setEase(LeanTweenType.linear).setRepeat(-1);

            if (Manager.instance.audioManager.GetSound())
            {
                // Replays the existing rotation sound when its audio object still exists, and
                // otherwise starts a new one attached to this room; nothing plays when sound is
                // turned off.
                if (soundWallRotate != null)
                {
                    if (soundWallRotate.Get() != null)
                    {
                        soundWallRotate.Get().Play(0f);
                    }
                    else
                    {
                        soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                    }
                }
                else
                {
                    soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                }
            }
        }
        else if (_pattern == 4)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCubeAndWall1();

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 0.0f);
            cubeGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, 0.0f, 0.0f));
            Cubes[0] = cubeGO;

            // Unlike pattern 3, the turn time of this single piece comes from the game manager.
            float animDuration = Manager.instance.gameManager.GetCubeRotationDuration();
            float d = Random.Range(-1.0f, 1.0f) >= 0.0f ? 360.0f : -360.0f;
            LeanTween.rotateAroundLocal(cubeContainer, Vector3.up, d, animDuration).setEase(LeanTweenType.linear).setRepeat(-1);

            if (Manager.instance.audioManager.GetSound())
            {
                if (soundWallRotate != null)
                {
                    if (soundWallRotate.Get() != null)
                    {
                        soundWallRotate.Get().Play(0f);
                    }
                    else
                    {
                        soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                    }
                }
                else
                {
                    soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                }
            }
        }
        else if (_pattern == 5)
        {
            Cubes = new GameObject[2];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            // Pattern 5 uses slots 1 and 3 at mirrored positions; (2.07, 1.2) and (-2.07, -1.2)
            // are reflections of each other through the centre.
            cubeGO.transform.localPosition = new Vector3(2.07f, 1.25f, 1.2f);
            cs.SetPattern(5);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube1();
            cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(-2.07f, 1.25f, -1.2f);
            cs.SetPattern(5);
            cs.SetPatternPosition(3);
            cs.AnimatePattern();
            Cubes[1] = cubeGO;
        }
        else if (_pattern == 6)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, -2.4f);
            cs.SetPattern(6);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
        else if (_pattern == 7)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            cs.SetPattern(7);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
        else if (_pattern == 8)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            cs.SetPattern(8);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
        else if (_pattern == 9)
        {
            Cubes = new GameObject[2];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            // Pattern 9 reuses the pattern 8 id with two pieces in slots 1 and 4 on opposite
            // sides.
            cs.SetPattern(8);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube1();
            cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, -2.4f);
            cs.SetPattern(8);
            cs.SetPatternPosition(4);
            cs.AnimatePattern();
            Cubes[1] = cubeGO;
        }
        else if (_pattern == 10)
        {
            Cubes = new GameObject[2];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(2.07f, 1.25f, 1.2f);
            cs.SetPattern(10);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;

            cubeGO = Manager.instance.poolManager.getCube1();
            cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(-2.07f, 1.25f, -1.2f);
            cs.SetPattern(10);
            cs.SetPatternPosition(3);
            cs.AnimatePattern();
            Cubes[1] = cubeGO;
        }
        else if (_pattern == 11)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, -2.4f);
            cs.SetPattern(11);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
        else if (_pattern == 12)
        {
            Cubes = new GameObject[1];
            GameObject cubeGO = Manager.instance.poolManager.getCube1();
            CubeScript cs = cubeGO.GetComponent<CubeScript>();
            cubeGO.GetComponent<Rigidbody>().useGravity = false;
            cubeGO.GetComponent<Rigidbody>().isKinematic = true;

            cubeGO.transform.parent = cubeContainer.transform;
            cubeGO.transform.localPosition = new Vector3(0.0f, 1.25f, 2.4f);
            cs.SetPattern(12);
            cs.SetPatternPosition(1);
            cs.AnimatePattern();
            Cubes[0] = cubeGO;
        }
    }

    /// <summary>
    /// Sets animatingFloor so that Deactivate knows to call StopFloorAnimations. Both branches
    /// assume at least six floor parts.
    /// </summary>
    private void StartFloorAnimation(int _pattern)
    {
        animatingFloor = true;
        if (_pattern == 1)
        {
            // Pattern 1 bobs the parts between -0.35 and 0.35 in ping-pong loops; even-numbered
            // parts start low and odd-numbered parts start high, so neighbours move against each
            // other.
            float lowY = -0.35f;
            float upY = 0.35f;
            float animDuration = 0.5f;

			arrayFloorParts[0].transform.localPosition = new Vector3(arrayFloorParts[0].transform.localPosition.x, lowY, arrayFloorParts[0].transform.localPosition.z);
			LeanTween.moveLocalY(arrayFloorParts[0], upY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();
            arrayFloorParts[2].transform.localPosition = new Vector3(arrayFloorParts[2].transform.localPosition.x, lowY, arrayFloorParts[2].transform.localPosition.z);
			LeanTween.moveLocalY(arrayFloorParts[2], upY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();
            arrayFloorParts[4].transform.localPosition = new Vector3(arrayFloorParts[4].transform.localPosition.x, lowY, arrayFloorParts[4].transform.localPosition.z);
			LeanTween.moveLocalY(arrayFloorParts[4], upY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();

			arrayFloorParts[1].transform.localPosition = new Vector3(arrayFloorParts[1].transform.localPosition.x, upY, arrayFloorParts[1].transform.localPosition.z);
			LeanTween.moveLocalY(arrayFloorParts[1], lowY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();
            arrayFloorParts[3].transform.localPosition = new Vector3(arrayFloorParts[3].transform.localPosition.x, upY, arrayFloorParts[3].transform.localPosition.z);
			LeanTween.moveLocalY(arrayFloorParts[3], lowY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();
            arrayFloorParts[5].transform.localPosition = new Vector3(arrayFloorParts[5].transform.localPosition.x, upY, arrayFloorParts[5].transform.localPosition.z);
            LeanTween.moveLocalY(arrayFloorParts[5], lowY, animDuration).setEase(LeanTweenType.easeInOutBack).setRepeat(-1).setLoopPingPong();
        }
        else if (_pattern == 2)
        {
            animatingFloorWithCoroutine = true;
            // Started by name so that StopFloorAnimations can stop it with
            // StopCoroutine("FloorAnimationStep").
            StartCoroutine("FloorAnimationStep");
        }
    }

    /// <summary>
    /// Cycles through three states, each held for the step duration from the game manager: step 0
    /// hides parts 0 and 1, step 1 hides parts 2 and 3, step 2 hides parts 4 and 5, and every other
    /// part is shown. The loop condition never changes, so the coroutine ends only through a yield
    /// break or StopCoroutine.
    /// </summary>
    private IEnumerator FloorAnimationStep()
    {
        int step = 0;
        bool running = true;

        float time = Manager.instance.gameManager.GetFloorAnimationStepDuration();

        while (running)
        {
            if (!animatingFloorWithCoroutine)
            {
                yield break;
            }

            if (step == 0)
            {
                arrayFloorParts[0].SetActive(false);
                arrayFloorParts[1].SetActive(false);
                arrayFloorParts[2].SetActive(true);
                arrayFloorParts[3].SetActive(true);
                arrayFloorParts[4].SetActive(true);
                arrayFloorParts[5].SetActive(true);
            }
            else if (step == 1)
            {
                arrayFloorParts[2].SetActive(false);
                arrayFloorParts[3].SetActive(false);
                arrayFloorParts[0].SetActive(true);
                arrayFloorParts[1].SetActive(true);
                arrayFloorParts[4].SetActive(true);
                arrayFloorParts[5].SetActive(true);
            }
            else
            {
                arrayFloorParts[4].SetActive(false);
                arrayFloorParts[5].SetActive(false);
                arrayFloorParts[0].SetActive(true);
                arrayFloorParts[1].SetActive(true);
                arrayFloorParts[2].SetActive(true);
                arrayFloorParts[3].SetActive(true);
            }

            yield return new WaitForSeconds(time);
            // The flag is checked again after the wait, so a stop that happens while waiting exits
            // without changing the parts again.
            if (!animatingFloorWithCoroutine)
            {
                yield break;
            }
            step++;
            if (step >= 3)
            {
                step = 0;
            }
        }
    }

    /// <summary>
    /// Stops both kinds of floor animation and returns every part to local zero and to active, so
    /// the next activation starts from a flat, complete floor. It also clears both flags.
    /// </summary>
    private void StopFloorAnimations()
    {
        if (animatingFloorWithCoroutine)
        {
            StopCoroutine("FloorAnimationStep");
        }

        for (int i = 0; i < arrayFloorParts.Length; i++)
        {
            if (LeanTween.isTweening(arrayFloorParts[i]))
            {
                LeanTween.cancel(arrayFloorParts[i]);
            }
            arrayFloorParts[i].transform.localPosition = Vector3.zero;
            arrayFloorParts[i].SetActive(true);
        }
        animatingFloor = animatingFloorWithCoroutine = false;
    }



    /// <summary>
    /// Type 4 rooms start the stepping floor when they rise. The room moves only in Y, to tweenInY,
    /// over animationTime, and TweenInFinished runs when the move ends. OnRoomTweenIn receives the
    /// target position, not the start position.
    /// </summary>
    public void TweenIn()
    {
        if (type == 4)
        {
            StartFloorAnimation(2);
        }
        Vector3 roomTweenIn = new Vector3(transform.position.x, tweenInY, transform.position.z);
        LeanTween.move(gameObject, roomTweenIn, animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(TweenInFinished);
        if (OnRoomTweenIn != null)
        {
            OnRoomTweenIn(roomTweenIn);
        }
    }
    /// <summary>
    /// Cubes are activated only after the room has arrived, so patterned cubes start moving in
    /// their final place; null slots are skipped.
    /// </summary>
    private void TweenInFinished()
    {
        if (Cubes != null)
        {
            if (Cubes.Length > 0)
            {
                for (int i = 0; i < Cubes.Length; i++)
                {
                    if (Cubes[i] != null)
                    {
                        CubeScript cubeScript = Cubes[i].GetComponent<CubeScript>();
                        cubeScript.Activate();
                    }
                }
            }
        }

        if (activateCubePhysics)
        {
            StartCoroutine("cubeShooter");
        }
    }

    /// <summary>
    /// Fires three shots from the pattern 3 pieces. Each shot picks a slot from 0 to 5, and the
    /// same slot can be picked again. It waits 1 second, hides the piece for 0.1 seconds, waits 0.4
    /// seconds more, then moves the piece to the shared cube group with physics on and a 20-unit
    /// impulse along its negative up axis. The whole run takes at least 4.5 seconds. The shooting
    /// flag lets TweenOut stop it midway.
    /// </summary>
    private IEnumerator cubeShooter()
    {
        shooting = true;
        int currentCube = -1;
        for (int i = 0; i < 3; i++)
        {
            currentCube = Random.Range(0, 6);
            if (Cubes[currentCube] != null)
            {
                MeshRenderer cubeMeshRenderer = Cubes[currentCube].GetComponent<MeshRenderer>();
                yield return new WaitForSeconds(1.0f);
                cubeMeshRenderer.enabled = false;
                yield return new WaitForSeconds(0.1f);
                cubeMeshRenderer.enabled = true;
                yield return new WaitForSeconds(0.4f);
                // The local position is read before reparenting, so the replacement lands at the
                // same spot inside the container. The world rotation is also read before the move,
                // so the replacement matches the spun angle at the moment of the shot.
                Vector3 cubePosition = Cubes[currentCube].transform.localPosition;
                Quaternion cubeRotation = Cubes[currentCube].transform.rotation;
                Cubes[currentCube].transform.parent = Manager.instance.gameManager.groupCubes.transform;
                Cubes[currentCube].transform.rigidbody.useGravity = true;
                Cubes[currentCube].transform.rigidbody.isKinematic = false;
                Cubes[currentCube].GetComponent<Rigidbody>().AddForce(-Cubes[currentCube].transform.up * 20.0f, ForceMode.Impulse);
                if (OnCubeShot != null)
                {
                    OnCubeShot(Cubes[currentCube].transform.position);
                }

                GameObject cube = Manager.instance.poolManager.getCube2();
                CubeScript cubeScript = cube.GetComponent<CubeScript>();
                cubeScript.Activate();
                cube.transform.parent = cubeContainer.transform;
                cube.transform.localPosition = cubePosition;
                cube.transform.rotation = cubeRotation;
                // The replacement starts with zero X scale and grows to full size over 0.5
                // seconds. It takes over the same slot, so a later shot can fire it too.
                cube.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
                Cubes[currentCube] = cube;
                LeanTween.scale(cube, Vector3.one, 0.5f);
            }
        }
        shooting = false;
    }

    /// <summary>
    /// Does nothing unless the room is alive. It stops the death timer and the shooter, and turns
    /// off the floor colliders so the floor stops colliding while it sinks. It then moves the room
    /// down to tweenOutY, and TweenOutFinished deactivates it. OnRoomTweenOut receives the current
    /// position, not the target.
    /// </summary>
    public void TweenOut()
    {
        if (alive)
        {
            if (timerRunning)
            {
                StopCoroutine("RoomDeathTimer");
                timerRunning = false;
            }

            if (shooting)
            {
                StopCoroutine("cubeShooter");
                shooting = false;
            }

            if (type == 4 && arrayFloorParts.Length > 0)
            {
                for (int i = 0; i < arrayFloorParts.Length; i++)
                {
                    arrayFloorPartsMeshColliders[i].enabled = false;
                }
            }
            else
            {
                FloorMeshCollider.enabled = false;
            }
            LeanTween.move(gameObject, new Vector3(transform.position.x, tweenOutY, transform.position.z), animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(TweenOutFinished);
            if (OnRoomTweenOut != null)
            {
                OnRoomTweenOut(transform.position);
            }
        }
    }
    private void TweenOutFinished()
    {
        Deactivate();
    }

    /// <summary>
    /// Waits 0.25 seconds when alive and deactivates only if the room is still alive afterwards, so
    /// a room released during the wait is not returned to the pool twice.
    /// </summary>
    private IEnumerator waitBeforeDeactivate()
    {
        if (alive)
        {
            yield return new WaitForSeconds(0.25f);
        }
        if (alive)
        {
            Deactivate();
        }
    }


    public int ReturnType()
    {
        return type;
    }
    public void SetIndex(int _index)
    {
        index = _index;
    }


    /// <summary>
    /// Only the first entry after Activate starts the timer, because floorTriggerHit stays set
    /// until the next Activate.
    /// </summary>
    public void PlayerEnteredRoom()
    {
        if (alive && !floorTriggerHit)
        {
            floorTriggerHit = true;
            StartCoroutine("RoomDeathTimer");
        }
    }
    /// <summary>
    /// The position event fires on every touch, even after the room is no longer alive. The door
    /// event fires once, on the touch that brings the count to zero: with Activate(2, …), the
    /// second touch reports index. A count of 0 never fires it, and extra touches are ignored.
    /// </summary>
    public void PlayerTouchedDoorTrigger(Vector3 _position)
    {
        if (OnPlayerActivatedDoorTrigger != null)
        {
            OnPlayerActivatedDoorTrigger(_position);
        }
        if (alive && floorTriggersLeft > 0)
        {
            floorTriggersLeft--;
            if (floorTriggersLeft <= 0 && OnPlayerActivatedDoor != null)
            {
                OnPlayerActivatedDoor(index);
            }
        }
    }

    /// <summary>
    /// Waits the duration for this type (type 4 uses GetRoom5WaitDuration), then makes five blinks
    /// of 0.5 seconds shown and 0.05 seconds hidden, which adds 2.75 seconds, before sinking the
    /// room if it is still alive.
    /// </summary>
    private IEnumerator RoomDeathTimer()
    {
        timerRunning = true;
        float time = type == 4 ? Manager.instance.gameManager.GetRoom5WaitDuration() : Manager.instance.gameManager.GetRoomWaitDuration();
        yield return new WaitForSeconds(time);

		bool timeUp = false;
		int counter = 5;
		while(!timeUp){
			yield return new WaitForSeconds(0.5f);
			// Hides the floor and then shows it again, using the parts for a split type 4 floor
			// and the single mesh otherwise; colliders stay on, so only the look changes.
			if(type == 4 && arrayFloorParts.Length > 0){
				for(int i = 0; i < arrayFloorParts.Length; i++){
					arrayFloorPartsMeshRenderers[i].enabled = false;
				}
			}else{
				FloorMeshRenderer.enabled = false;
			}
			yield return new WaitForSeconds(0.05f);
			if(type == 4 && arrayFloorParts.Length > 0){
				for(int i = 0; i < arrayFloorParts.Length; i++){
					arrayFloorPartsMeshRenderers[i].enabled = true;
				}
			}else{
				FloorMeshRenderer.enabled = true;
			}

			counter--;
			if(counter <= 0){
				timeUp = true;
			}
		}

		if(alive){
			TweenOut();
		}
        timerRunning = false;
    }
}
