/*
 * A lazily created, scene-persistent object pool keyed by string. CreateEntity prewarms a key,
 * usually the prefab's name. GetEntity hands out an inactive instance and grows the list when all
 * are in use; an instance becomes reusable once it is deactivated, and every pooled instance is
 * deactivated on each scene load. Separately, two bounded queues set up by CreateQueuePool hold
 * fragments and residues, destroying the oldest when full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolManager: MonoBehaviour
{
    private static PoolManager instance;
    public static PoolManager SharedInstance
    {
        get
        {
            // The first access creates the object, keeps it across scene loads and fills the
            // default pools, so every caller gets a ready pool.
            if (instance == null)
            {
                var newObj = new GameObject("PoolManager");
                GameObject.DontDestroyOnLoad(newObj);
                instance = newObj.AddComponent<PoolManager>();
                instance.Init();
            }
            return instance;
        }
    }

    private Dictionary<string, List<GameObject>> entityPool;
    private Queue<GameObject> fragmentQueue;
    private Queue<GameObject> residueQueue;

    private Transform queueTransfrom;
    private Transform lootPool;
    public int fragmentMax = 200;
    public int residueMax = 100;

    private void Init()
    {
        entityPool = new Dictionary<string, List<GameObject>>();
        // The default pools use fixed keys rather than prefab names; these keys are what
        // GetEntity(string) expects.
        CreateEntity("CoinGold", Resources.Load<GameObject>("Prefab/Interactive/coin_drop_gold"), 5);
        CreateEntity("CoinSilver", Resources.Load<GameObject>("Prefab/Interactive/coin_drop_silver"), 10);

        CreateEntity("CritFontFX", Resources.Load<GameObject>("Prefab/Particle/Fxfont/fxfont_crit"), 5);
        CreateEntity("BuffFXPoison", Resources.Load<GameObject>("Prefab/Particle/poison_skull_fly"), 3);
        CreateEntity("BuffFXBurn", Resources.Load<GameObject>("Prefab/Particle/burnfire_SS_loop"), 3);
        CreateEntity("BuffFXSlowDown", Resources.Load<GameObject>("Prefab/Particle/speed_down_effect"), 3);
        CreateEntity("EnemyGhost", Resources.Load<GameObject>("Prefab/Enemy/GhostEnemy"), 6);

        CreateEntity("AREACLEAR", Resources.Load<GameObject>("Prefab/UI/AREACLEAR"), 1);
        CreateEntity("BlowFragment", Resources.Load<GameObject>("Prefab/Fragment/hitblow_object"), 5);
        CreateEntity("BossCore", Resources.Load<GameObject>("Prefab/Interactive/boss_core"), 1);
        CreateEntity("FXHealing", Resources.Load<GameObject>("Prefab/Particle/HealingFX"), 1);

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Deactivating every instance returns it to the pool on a scene change; an instance
        // destroyed elsewhere raises MissingReferenceException, which is only logged.
        foreach (var item in entityPool)
        {
            foreach (var listItem in item.Value)
            {
                try
                {
                    listItem.SetActive(false);
                }
                catch (MissingReferenceException e)
                {
                    Debug.Log(e + item.Key);
                }
            }
        }
    }

    public bool IsEntityExist(string key)
    {
        if (entityPool.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    public void CreateEntity(string key, GameObject entity, int amount=1)
    {
        List<GameObject> list;
        if (!entityPool.ContainsKey(key))
        {
            list = new List<GameObject>();
            entityPool.Add(key, list);
        }
        else
        {
            list = entityPool[key];
        }

        // This only tops a pool up. For example, 3 existing and amount 5 appends 2, while 6
        // existing and amount 5 adds none.
        if (list.Count >= amount)
        {
            return;
        }

        int appendNo = amount - list.Count;

        for (int i=0; i<appendNo; i++)
        {
            AppendEntity(key, entity);
        }
    }

    public void CreateEntity(GameObject entity, int amount = 1)
    {
        if (entity == null)
        {
            return;
        }

        // Keys by the prefab's name, which matches GetEntity(GameObject), because that overload
        // looks up GO.name.
        CreateEntity(entity.name, entity, amount);
    }

    private GameObject AppendEntity(string key, GameObject entity)
    {
        List<GameObject> list = entityPool[key];
        GameObject newEntity = Instantiate<GameObject>(entity);
        // Renaming to the key drops Unity's "(Clone)" suffix, so GetEntity on a pooled instance
        // resolves the same key; parenting under the pool keeps instances alive across scene
        // loads.
        newEntity.name = key;
        newEntity.transform.SetParent(this.transform);
        newEntity.SetActive(false);
        list.Add(newEntity);
        return newEntity;
    }

    public void RemoveEntity(string key)
    {
        List<GameObject> list = entityPool[key];
        if (list == null)
        {
            return;
        }

        entityPool.Remove(key);
    }

    public GameObject GetEntity(GameObject GO)
    {
        return GetEntity(GO.name);
    }

    public GameObject GetEntity(string key)
    {
        List<GameObject> list = entityPool[key];

        if (list == null)
        {
            return null;
        }

        GameObject entity = null;

        for (int i=0; i < list.Count; i++)
        {
            // The loop does not stop at the first match, so the last inactive entry is returned.
            if (!list[i].activeInHierarchy)
            {
                entity = list[i];
            }
        }

        if (entity == null)
        {
            // When every instance is active, the first one is cloned as a template, so the pool
            // grows by one for each exhausted request.
            entity = AppendEntity(key, list[0]);
        }

        entity.SetActive(true);
        return entity;
    }

    public void CreateQueuePool()
    {
        // This must run before the Enqueue methods, which rely on these queues and on the
        // QueuePool parent.
        fragmentQueue = new Queue<GameObject>(fragmentMax);
        residueQueue = new Queue<GameObject>(residueMax);

        var queuePoolObject = new GameObject("QueuePool");
        queueTransfrom = queuePoolObject.transform;
        var lootPoolObject = new GameObject("LootPool");
        lootPool = lootPoolObject.transform;
    }

    public void EnqueueFragment(GameObject fragment)
    {
        fragment.transform.SetParent(queueTransfrom);
        // At capacity, the oldest object is destroyed before the new one is added: with
        // fragmentMax 200, the 201st fragment destroys the first.
        if (fragmentQueue.Count >= fragmentMax)
        {
            GameObject.Destroy(fragmentQueue.Dequeue());
        }
        fragmentQueue.Enqueue(fragment);
    }

    public void EnqueueResidue(GameObject stain)
    {
        stain.transform.SetParent(queueTransfrom);
        if (residueQueue.Count >= residueMax)
        {
            GameObject.Destroy(residueQueue.Dequeue());
        }
        residueQueue.Enqueue(stain);
    }

    public void DropExistItem(GameObject item, Vector3 position)
    {
        // Turns an existing object into loot: it shows the renderer, moves the object under
        // LootPool with its rotation and scale reset, and adds a LootObject component.
        item.GetComponent<Renderer>().enabled = true;
        item.transform.SetParent(lootPool);
        item.transform.position = position;
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;
        item.AddComponent<LootObject>();
    }
}
