/*
 * Drives a mushroom that presses down when a non-trigger collider enters it. If willReset is set,
 * it springs back resetTime seconds after such a collider exits. Its public methods play the
 * particles and sounds.
 */
using UnityEngine;

public class Mushroom : MonoBehaviour {

    public bool willReset = true;
    public float resetTime;
    public ParticleSystem[] particles;
    public AudioClip[] crushSound;
    public AudioClip upSound;

    private Animator ani;
    float timer;
    bool startReset = false;

    // Use this for initialization
    void Start () {
        ani = GetComponent<Animator> ();
        // This replaces any particles assigned in the Inspector with all ParticleSystems found on
        // this object and its children.
        particles = GetComponentsInChildren<ParticleSystem> ();
        timer = 0;
        startReset = false;
    }

    // Update is called once per frame
    void Update () {
        if (willReset && startReset) {
            timer += Time.deltaTime;
            // The timer runs only after an exit. For example, with resetTime 2 the mushroom resets
            // two seconds after a body leaves, unless something steps on again.
            if (timer > resetTime) {
                timer = 0;
                ani.SetBool ("isPressed", false);
                ani.SetTrigger ("Reset");
                startReset = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.isTrigger)
            return;
        
        // A body stepping on cancels a pending reset.
        startReset = false;
        timer = 0;
        ani.SetBool ("isPressed", true);
    }

    void OnTriggerExit2D(Collider2D other) {
        if (other.isTrigger)
            return;
        
        // Any single exit starts the reset, even if another body is still standing on the
        // mushroom.
        startReset = true;
    }

    public void PlayParticle() {
        for (int i = 0; i < particles.Length; i++) {
            particles [i].Clear ();
            particles [i].Play ();
        }
    }
    public void PlayCrushSound() {
        // Picks uniformly from crushSound, because integer Range excludes Length.
        var crushSFX = crushSound[Random.Range(0, crushSound.Length)];
        SFXManager.SharedInstance.PlaySound(crushSFX, 1, 1, transform.position);
    }
    public void PlayUpSound()
    {
        SFXManager.SharedInstance.PlaySound(upSound, 1, 1, transform.position);
    }
}
