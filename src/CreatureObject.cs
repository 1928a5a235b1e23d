/*
 * Holds a creature's stats and drives how it looks: Spine animation, draw order, hurt flashing,
 * particles and sounds. Awake gives it an ID from the instance, resets HP and spawns the
 * controller prefab as a child, which finds this component through its parents. Enabling and
 * disabling register and unregister that ID with the game controller. The controller calls Hurt
 * and Dead; Dead plays the death clip, after which ShowDeadFX invokes the controller's callback
 * and, for non-players, leaves a ghost, deactivates the creature and records a save flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class CreatureObject : MonoBehaviour
{
    public int uniqueID;
    public string key;

    public float HPMax                  = 10f;
    public float HP                     = 10f;

    public float EnergyMax              = 10f;
    public float Energy                 = 10f;

    public float moveSpeed              = 4f;
    public float besiegeRange           = 4f;
    public float viewDistance           = 10f;
    public float alertDistance          = 5f;

    public bool canStun                 = true;

    public string spawnBuff             = string.Empty;
    public bool isRandomBesiege         = false;
    public int dropCoin                 = 0;

    public GameObject controller        = null;

    public bool isPlayer                = false;
    public bool isInCamera              = false;
    
    public SkeletonAnimation spine      = null;
    public Transform center             = null;
    public Renderer bodyRenderer        = null;
    public GameObject hurtParticle      = null;
    public GameObject deadParticle      = null;
    public GameObject footstepTrail    = null;

    private CreatureSound sound         = null;
    private Transform renderTarget      = null;
    private int renderOffset            = 0;
    
    public virtual void Awake()
    {
        // Awake runs before OnEnable, so the ID is set by the time the creature registers.
        uniqueID    = GetInstanceID();
        HP          = HPMax;

        if (isRandomBesiege)
        {
            // Spreads the range by up to 2 either way; Abs keeps it non-negative, so 1 plus -1.8
            // gives 0.8.
            besiegeRange = Mathf.Abs(besiegeRange + UnityEngine.Random.Range(-2.0f, 2.0f));
        }        

        if (controller != null)
        {
            GameObject go = Instantiate(controller);
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
        }
    }

    private void OnEnable()
    {
        GameController.SharedInstance.RegisterCreature(uniqueID, this);
    }

    private void OnDisable()
    {
        // Unregistering is skipped when no game controller exists any more.
        if(GameController.SharedInstance == null)
        {
            return;
        }
        GameController.SharedInstance.UnregisterCreature(uniqueID);
    }

    private void OnBecameVisible()
    {
        isInCamera = true;
    }

    private void OnBecameInvisible()
    {
        isInCamera = false;
    }

    protected virtual void Start()
    {
        sound = GetComponent<CreatureSound>();

        if (bodyRenderer == null)
        {
            bodyRenderer = GetComponent<Renderer>();
        }

        if(footstepTrail != null)
        {
            GameObject footstepTrailGO = Instantiate(footstepTrail);
            footstepTrailGO.transform.SetParent(transform);
            footstepTrailGO.transform.localPosition = Vector3.zero;
        }

        //Create particle
        if (hurtParticle != null)
        {
            // Pools one instance of each particle up front for Hurt and ShowDeadFX to take.
            PoolManager.SharedInstance.CreateEntity( hurtParticle, 1 );
        }

        if (deadParticle != null)
        {
            PoolManager.SharedInstance.CreateEntity(deadParticle, 1);
        }
   }

    protected virtual void Update()
    {
        if (renderTarget != null)
        {
            // Lower objects draw in front: y 1.25 gives order -125 and y -2 gives 200; with a
            // render target, its height plus the offset decides instead.
            int sortingOrder = -(int)(renderTarget.position.y * 100) + renderOffset;
            bodyRenderer.sortingOrder = sortingOrder;
        }
        else
        {
            int sortingOrder = -(int)(transform.position.y * 100);
            bodyRenderer.sortingOrder = sortingOrder;
        }
    }

    public void SetupRenderTarget( Transform target , int offset )
    {
        renderTarget = target;
        renderOffset = offset;
    }

    public void Idle(string animationName = "idle")
    {
        // The clip is set only when a different one plays, so repeated calls do not restart it.
        if (spine.state.GetCurrent(0).Animation.name.CompareTo(animationName) != 0)
        {
            spine.state.SetAnimation(0, animationName, true);
        }
    }

    public void Run( string animationName = "run" )
    {
        if (spine.state.GetCurrent(0).Animation.name.CompareTo(animationName) != 0)
        {
            spine.state.SetAnimation(0, animationName, true);
        }
    }

    public void MoveTo(Vector3 position, float duration)
    {
        Run("run");

        // Moves the rigidbody by tween rather than the transform, and returns to idle when the
        // tween completes.
        GetComponent<Rigidbody2D>().DOMove(position, duration).OnComplete(() => 
        {
            Idle("idle");
        });
    }

    public virtual void Damage(Vector2 direction, Vector3 position)
    {

    }

    public virtual void Hurt(Vector2 direction, Vector3 position)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(StartFlashing());

        if( sound != null )
            sound.PlayHurtSound();

        if (hurtParticle != null)
        {
            GameObject go = PoolManager.SharedInstance.GetEntity(hurtParticle);

            // A zero position means no hit point; the particle then sits half a unit from the
            // centre along direction.
            if (position != Vector3.zero)
            {
                go.transform.position = position;
            }
            else
            {
                Vector3 particlePos = transform.position;
                if (center != null)
                {
                    particlePos = center.position;
                }
                go.transform.position = particlePos + new Vector3(direction.x, direction.y) * 0.5f;
            }
            
            // One above the body, so the particle draws in front of it.
            go.GetComponent<Renderer>().sortingOrder = bodyRenderer.sortingOrder + 1;
        }
        
        Spine.Animation animation = spine.state.Data.SkeletonData.FindAnimation("hited");
        if (animation != null)
        {
            // Track 2 layers the hit reaction over the current clip, and the empty animation mixes
            // it out over 0.1 seconds.
            spine.state.SetAnimation(2, animation, false);// play on track 2
            spine.state.AddEmptyAnimation(2, 0, 0.1f);
        }
    }

    IEnumerator StartFlashing()
    {

        Color flashColor = new Color(1.0f, 1.0f, 1.0f);
        // Ten steps of 0.02 seconds lower "_Black" from white by 0.1 each, reaching black after
        // about 0.2 seconds.
        for (int i = 0; i < 10; i++)
        {
            flashColor -= new Color(0.1f, 0.1f, 0.1f);
            for(int j = 0; j < bodyRenderer.materials.Length; j++)
            {
                bodyRenderer.materials[j].SetColor("_Black", flashColor);
            }
            yield return new WaitForSeconds(0.02f);
        }
    }

    public virtual void Dead( bool isPlayer, System.Action callback )
    {
        if (sound != null)
            sound.PlayDeadSound();

        Spine.Animation animation = spine.state.Data.SkeletonData.FindAnimation("dead");
        // With no "dead" clip, the clip playing on track 0 times the death instead.
        if (animation != null)
        {
            // Clearing tracks and resetting the pose keep layered clips from bending the death
            // clip.
            spine.state.ClearTracks();
            spine.skeleton.SetToSetupPose();// Reset position
            spine.state.SetAnimation(0, animation, false);
            spine.state.SetEmptyAnimation(1, 0);
        }

        // Stops any flashing in progress before the death sequence starts.
        StopAllCoroutines();
        StartCoroutine(ShowDeadFX(isPlayer, callback));
    }

    IEnumerator ShowDeadFX(bool isPlayer, System.Action callback)
    {
        Spine.TrackEntry track = spine.state.GetCurrent(0);
        // Waits for whichever clip is on track 0, plus 0.1 seconds.
        yield return new WaitForSeconds(track.Animation.Duration + 0.1f);

        callback();

        if (!isPlayer)
        {
            GameObject ghost = PoolManager.SharedInstance.GetEntity("EnemyGhost");
            Vector3 pos = transform.position;
            if (center != null)
            {
                pos = center.position;
            }
            ghost.transform.position = pos;

            if (deadParticle != null)
            {
                GameObject go = PoolManager.SharedInstance.GetEntity(deadParticle);
                go.transform.position = pos;
            }
            
            // Deactivating triggers OnDisable, which unregisters the creature.
            gameObject.SetActive(false);

            // Records a flag under the creature's key when a non-player dies.
            string saveKey = "manual_" + this.key;
            SCSaveData.SharedInstance.SetInt(saveKey, 1);
        }
    }
}
