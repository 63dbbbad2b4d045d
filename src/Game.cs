/*
 * Builds an endless road out of three scene chunks laid end to end along z. Each physics step,
 * once this object's z passes the end of the first chunk, that chunk is dropped and a new random
 * one is placed after the last. Scene chunks and traffic cars are both pooled by name: a prefab is
 * loaded from Resources once, and inactive instances are reused before new ones are created. init
 * resets traffic, rebuilds the chunks and sets up the player car, and spawning starts three
 * seconds later with cars placed ahead of the player. Restart and revive go through GameUI, which
 * calls back into init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; NpcCar and GameUI reach the running game through it.
    /// </summary>
    public static Game instance = null;

    /// <summary>
    /// Taken in Awake from the "Body" child, which shakeCam also moves.
    /// </summary>
    public static Camera mainCam;
    /// <summary>
    /// Indexed by SelectCar.curSceneIdx in init; when there are too few materials for that index,
    /// the background keeps its current material.
    /// </summary>
    public Material[] bgMaterial; 

    public float camNormalAngleX = 20;
    public float camNormalH = 5;
    public float camNormalZ = 4;
    public float camNormalField = 65;
    public float camSpeedZ = 4;
    public float camSpeedField = 75;
    public float cam2H = 2.7f;
    public float cam2Z = -1.5f;
    public float playerCarInitSpeed = 50;
    /// <summary>
    /// npcCarMinSpeed and npcCarMaxSpeed bound the random spawn speed in checkNpc and the clamp in
    /// NpcCar.setMoveSpeed.
    /// </summary>
    public float npcCarMinSpeed = 15;
    public float npcCarMaxSpeed = 60;

    private Transform trans;
    private Transform bg;
    private Transform mainCamTrans;

    /// <summary>
    /// Ordered from nearest (0) to farthest; FixedUpdate tests the end of chunk 0, and
    /// createNextScene appends at the last slot.
    /// </summary>
    private Scene[] curScenes = new Scene[3];
    /// <summary>
    /// Keyed by resource path; a null load result is also stored, so a missing path is looked up
    /// only once.
    /// </summary>
    private Dictionary<string, Scene> scenePrefabs = new Dictionary<string, Scene>();
    /// <summary>
    /// Inactive instances keyed by GameObject name, which getScene sets to the resource path.
    /// </summary>
    private Dictionary<string, List<Scene>> scenePool = new Dictionary<string, List<Scene>>();
    private string curScenePath = string.Empty;

    private List<NpcCar> npcCars = new List<NpcCar>();
    private Dictionary<string, NpcCar> npcCarPrefabs = new Dictionary<string, NpcCar>();
    private Dictionary<string, List<NpcCar>> npcCarPool = new Dictionary<string, List<NpcCar>>();
    private bool canGenerateNpc;
    /// <summary>
    /// Generation counter: only the delayed callback from the latest init may turn spawning on.
    /// </summary>
    private int npcDelayCount = 0;
    private float generateNpcTime;
    /// <summary>
    /// Cars spawned and not yet recycled, indexed by position in Global.NPC_CAR_ROAD_IDX; each one
    /// pushes the next spawn in that lane 10 units farther ahead.
    /// </summary>
    private int[] roadNpcCount = new int[Global.TOTAL_ROAD];

    private void Awake()
    {
        Application.targetFrameRate = Global.FRAME_RATE;
        Application.runInBackground = false;

        instance = this;

        trans = transform;
        mainCamTrans = trans.Find("Body");
        mainCam = mainCamTrans.GetComponent<Camera>();
        bg = mainCamTrans.Find("Bg");

        enabled = true;
    }

    private void FixedUpdate()
    {
        // Scenery and traffic stand still while the player car is not ready or the game is paused.
        if (!PlayerCar.isReady || GameUI.paused)
        {
            return;
        }

        // One chunk is advanced per step at most, once z goes past the far end of chunk 0.
        if (trans.position.z > curScenes[0].getTrans().position.z + curScenes[0].sceneLen)
        {
            createNextScene();
        }

        if (canGenerateNpc)
        {
            checkNpc();
        }
    }

    public void init(bool revive)
    {
        canGenerateNpc = false;
        generateNpcTime = 0;
        for (var i = roadNpcCount.Length - 1; i >= 0; --i)
        {
            roadNpcCount[i] = 0;
        }
        // Traffic starts three seconds after a start or revive, so the player gets a clear road at
        // the beginning; a wait left from an earlier start or revive no longer counts.
        int delayIdx = ++npcDelayCount;
        // Example: two inits within three seconds give delayIdx 1 and then 2; when the first
        // callback runs it sees 1 != 2 and does nothing.
        DelayInvoke.delayDo(() => { if (delayIdx == npcDelayCount) canGenerateNpc = true; }, 3f);

        if (bgMaterial.Length > SelectCar.curSceneIdx)
        {
            bg.GetComponent<MeshRenderer>().material = bgMaterial[SelectCar.curSceneIdx];
        }

        // roadNpcCount was just zeroed, so the decrements inside recycleNpcCar are held at zero by
        // its clamp.
        recycleAllNpcCar();

        // Chunk names are this path followed by a number from 1 to SCENE_MAX_NUM for the current
        // scene.
        curScenePath = Global.SCENE_PATH + Global.SCENE_NAME[SelectCar.curSceneIdx] + "/" + Global.SCENE_NAME[SelectCar.curSceneIdx];
        initScenes();

        // A revive reinitialises the existing car; a fresh start reinitialises it or, if there is
        // none yet, instantiates one.
        if (revive == true)
        {
            if (null != PlayerCar.instance)
            {
                PlayerCar.instance.init(true);
            }
        } else {
            if (null != PlayerCar.instance)
            {
                PlayerCar.instance.init(false);
            }
            else
            {
                initPlayerCar();
            }
        }
    }

    private void initPlayerCar()
    {
        // The prefab name is PLAYER_CAR_NAME followed by PlayerData.curCarIdx.
        Instantiate(Resources.Load<PlayerCar>(Global.CAR_PATH + Global.PLAYER_CAR_NAME + PlayerData.curCarIdx));
    }

    private void initScenes()
    {
        int arrLen = curScenes.Length;

        // recycleScene skips null, so this also works on the first run, when every slot is empty.
        for (int i=0; i<arrLen; ++i)
        {
            recycleScene(curScenes[i]);
            curScenes[i] = null;
        }

        // The integer Random.Range excludes its maximum, so the +1 makes the pick inclusive: a
        // maximum of 4 gives 1 to 4.
        Scene tempScene = getScene(curScenePath + UnityEngine.Random.Range(1, Global.SCENE_MAX_NUM[SelectCar.curSceneIdx]+1));
        tempScene.getTrans().position = Global.VECTOR_ZERO;
        tempScene.getTrans().eulerAngles = Global.VECTOR_ZERO;
        curScenes[0] = tempScene;

        Vector3 pos;
        Scene lastScene = null;
        for (int i=1; i<arrLen; ++i)
        {
            lastScene = getScene(curScenePath + UnityEngine.Random.Range(1, Global.SCENE_MAX_NUM[SelectCar.curSceneIdx]+1));
            pos = tempScene.getTrans().position;
            // Each chunk starts sceneLen - 1 after the one before it, so neighbours overlap by one
            // unit: with sceneLen 100, a chunk at z 0 is followed by one at z 99.
            pos.z += tempScene.sceneLen - 1;
            lastScene.getTrans().position = pos;
            lastScene.getTrans().eulerAngles = Global.VECTOR_ZERO;
            tempScene = lastScene;
            curScenes[i] = tempScene;
        }
    }

    /// <summary>
    /// Takes the most recently pooled instance for the path. Otherwise it instantiates the cached
    /// prefab, naming it by the path so recycling files it under the same key. It logs and returns
    /// null if the resource is missing.
    /// </summary>
    private Scene getScene(string sceneName)
    {
        Scene scene = null;
        List<Scene> found = null;
        if (scenePool.ContainsKey(sceneName))
        {
            found = scenePool[sceneName];
            if (found.Count > 0)
            {
                scene = found[found.Count-1];
                found.RemoveAt(found.Count-1);
            }
        }

        if (null == scene)
        {
            if (scenePrefabs.ContainsKey(sceneName) == false)
            {
                scene = Resources.Load<Scene>(sceneName);
                scenePrefabs.Add(sceneName, scene);
            }

            if (null == scenePrefabs[sceneName])
            {
                Debug.LogError("catched, scene is null " + sceneName);
                return null;
            }

            scene = Instantiate(scenePrefabs[sceneName]);
            scene.name = sceneName;
        }
        scene.gameObject.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The Contains check stops a scene from being pooled twice.
    /// </summary>
    private void recycleScene(Scene scene)
    {
        if (null == scene)
        {
            return;
        }

        List<Scene> found = null;
        if (scenePool.ContainsKey(scene.name))
        {
            found = scenePool[scene.name];
        }
        else
        {
            found = new List<Scene>();
            scenePool.Add(scene.name, found);
        }
        if (found.Contains(scene) == false)
        {
            found.Add(scene);
            scene.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After the shift loop, three chunks A,B,C become B,C,C; the new chunk is placed after C
    /// (still in the last slot) and then overwrites that slot.
    /// </summary>
    private void createNextScene()
    {
        Scene lastScene = curScenes[0];
        int arrLen = curScenes.Length;
        for (int i=0; i<arrLen; ++i)
        {
            if (i+1 < arrLen)
            {
                curScenes[i] = curScenes[i+1];
            }
        }

        string nextName = curScenePath + UnityEngine.Random.Range(1, Global.SCENE_MAX_NUM[SelectCar.curSceneIdx]+1);
        Scene tempScene = null;
        // When the random name matches the dropped chunk, the same object is simply moved forward
        // rather than being pooled and fetched again.
        if (nextName.Equals(lastScene.name))
        {
            tempScene = lastScene;
        }
        else
        {
            tempScene = getScene(nextName);
            recycleScene(lastScene);
        }
        Vector3 pos = curScenes[arrLen-1].getTrans().position;
        pos.z += curScenes[arrLen-1].sceneLen - 1;
        tempScene.getTrans().position = pos;
        tempScene.getTrans().eulerAngles =  Global.VECTOR_ZERO;
        curScenes[arrLen-1] = tempScene;
    }
 
    public Transform getTrans()
    {
        return trans;
    }

    /// <summary>
    /// Clearing isReady halts FixedUpdate here; GameUI.init then calls init with the matching
    /// revive flag.
    /// </summary>
    public void restart()
    {
        PlayerCar.isReady = false;
        GameUI.instance.init(false);
    }

    public void revive()
    {
        PlayerCar.isReady = false;
        GameUI.instance.init(true);
    }

    /// <summary>
    /// Same pooling pattern as getScene: the prefab path is CAR_PATH plus carName, and the instance
    /// is named carName.
    /// </summary>
    private NpcCar getNpcCar(string carName)
    {
        NpcCar npcCar = null;
        List<NpcCar> found = null;
        if (npcCarPool.ContainsKey(carName))
        {
            found = npcCarPool[carName];
            if (found.Count > 0)
            {
                npcCar = found[found.Count-1];
                found.RemoveAt(found.Count-1);
            }
        }

        if (null == npcCar)
        {
            if (npcCarPrefabs.ContainsKey(carName) == false)
            {
                npcCar = Resources.Load<NpcCar>(Global.CAR_PATH + carName);
                npcCarPrefabs.Add(carName, npcCar);
            }

            if (null == npcCarPrefabs[carName])
            {
                Debug.LogError("catched, npc car is null " + carName);
                return null;
            }

            npcCar = Instantiate(npcCarPrefabs[carName]);
            npcCar.name = carName;
        }
        npcCar.gameObject.SetActive(true);
        return npcCar;
    }

    /// <summary>
    /// Removes the car from the active list, pools and deactivates it, and lowers its lane count.
    /// Because of the Contains check, a car recycled twice (NpcCar can call this both from a
    /// delayed crash callback and from its distance check) lowers the count only once.
    /// </summary>
    public void recycleNpcCar(NpcCar car)
    {
        if (null == car)
        {
            return;
        }

        npcCars.Remove(car);

        List<NpcCar> found = null;
        if (npcCarPool.ContainsKey(car.name))
        {
            found = npcCarPool[car.name];
        }
        else
        {
            found = new List<NpcCar>();
            npcCarPool.Add(car.name, found);
        }
        if (found.Contains(car) == false)
        {
            found.Add(car);
            car.gameObject.SetActive(false);

            // Maps the car's lane id back to its index in NPC_CAR_ROAD_IDX.
            int idx = getNpcGenerateIdx(car.getRoadIdx());
            --roadNpcCount[idx];
            if (roadNpcCount[idx] < 0)
            {
                roadNpcCount[idx] = 0;
            }
        }
    }

    /// <summary>
    /// Spawns at once while the count is below MIN_NPC_COUNT. Between that and MAX_NPC_COUNT it
    /// spawns only when more than 0.5 s have passed since the last spawn and Range(0,10) gives 0 to
    /// 4, a 50% chance.
    /// </summary>
    private void checkNpc()
    {
        generateNpcTime += Time.fixedDeltaTime;
        if (npcCars.Count < Global.MIN_NPC_COUNT || (npcCars.Count < Global.MAX_NPC_COUNT && UnityEngine.Random.Range(0, 10) < 5 && generateNpcTime > 0.5f))
        {
            generateNpcTime = 0;
            NpcCar npcCar = getNpcCar(Global.NPC_CAR_NAMES[UnityEngine.Random.Range(0, Global.NPC_CAR_NAMES.Length)]);
            if (null != npcCar)
            {
                npcCars.Add(npcCar);
                int idx = UnityEngine.Random.Range(0, Global.NPC_CAR_ROAD_IDX.Length);
                // Example: player at z 500 with 2 cars already counted in the chosen lane gives a
                // spawn z of 500 + 180 + 20 = 700.
                npcCar.init(PlayerCar.instance.getTrans().position.z + 180 + (roadNpcCount[idx] * 10), Global.NPC_CAR_ROAD_IDX[idx], UnityEngine.Random.Range(npcCarMinSpeed, npcCarMaxSpeed));
                ++roadNpcCount[idx];
            }
        }
    }

    private void recycleAllNpcCar()
    {
        // Iterates backwards because recycleNpcCar removes the car from npcCars.
        for (int i=npcCars.Count-1; i>=0; --i)
        {
            if (null != npcCars[i])
            {
                recycleNpcCar(npcCars[i]);
            }
        }

        // Clear also drops null entries the loop skipped.
        npcCars.Clear();
    }

    /// <summary>
    /// Searches from the end and returns the first match found; an unknown lane id maps to index 0.
    /// </summary>
    private int getNpcGenerateIdx(int roadIdx)
    {
        int idx = 0;
        for (var i=Global.NPC_CAR_ROAD_IDX.Length-1; i>=0; --i)
        {
            if (roadIdx == Global.NPC_CAR_ROAD_IDX[i])
            {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /// <summary>
    /// Running tweens on the camera are killed first so shakes don't stack, and the shake runs on
    /// FixedUpdate. On completion the camera goes back to local zero.
    /// </summary>
    public void shakeCam(Vector3 shakePos, float shakeTime = 0.2f)
    {
        Go.killAllTweensWithTarget(mainCamTrans);
        if (PlayerCar.isReady && !GameUI.paused)
        {
            Go.to(mainCamTrans, shakeTime, new GoTweenConfig().shake(shakePos, GoShakeType.Position, 1, true)
                .setUpdateType(GoUpdateType.FixedUpdate)).setOnCompleteHandler((c) => 
                {
                    mainCamTrans.localPosition = Global.VECTOR_ZERO;
                });
        }
    }
}
