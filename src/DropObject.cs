/*
 * Fakes a thrown object's arc in 2D: a ground position moves along a randomized direction while a
 * separate height rises and falls under gravity and is added to y. Each landing loses some bounce,
 * slows horizontal speed and re-sorts; once the bounce is too weak Finish stops the motion.
 * SetDirection must be called to start a throw, and collisions reflect the direction.
 */
using UnityEngine;

public class DropObject : MonoBehaviour
{
    public SoundMod soundMod;
    public string finalLayer = string.Empty;

    public float speedMin = 0.03f;
    public float speedMax = 0.05f;
    public float verticalSpeedMin = 0.03f; //튀어오르는 속도
    public float verticalSpeedMax = 0.06f; //튀어오르는 속도
    private float gravity = -0.004f; // 땅을 향해 떨어뜨리는 중력
    protected float speed; //수평 이동 속도
    private float verticalSpeed; //수직이동 속도
    private float casingHeight; //탄피 높이
    private float verticalSpeedStart; //튀어오르기 파워
    private float verticalSpeedStartMin = 0.005f; //최소 속도
    public float directionMin = -30f;
    public float directionMax = 30f;
    protected Vector3 direction; //발사 방향
    private float angle; //회전각
    public float angularSpeedMin = -2f;
    public float angularSpeedMax = 2f;
    private float angularSpeed; //회전 속도
    private Vector3 shadowPosition; //그림자 위치
    protected bool isStopped; //멈췄는지

    public float bounce_min = 0.01f;
    public float bounce_max = 0.02f;

    /// <summary>
    /// Randomizes speed, bounce power and spin, turns the given direction by a random angle in
    /// directionMin..directionMax (plus or minus 30 degrees by default) and takes the current
    /// position as the ground point.
    /// </summary>
    public virtual void SetDirection(Vector3 direction)
    {
        speed = Random.Range(speedMin, speedMax);
        verticalSpeedStart = Random.Range(verticalSpeedMin, verticalSpeedMax);
        verticalSpeed = verticalSpeedStart;
        this.angle = 0;
        angularSpeed = Random.Range(angularSpeedMin, angularSpeedMax);
        float angle = Random.Range(directionMin, directionMax);
        this.direction = Quaternion.Euler(0, 0, angle) * direction;
        shadowPosition = transform.position;
        isStopped = false;
        if (soundMod != null)
        {
            soundMod.Play();
        }
    }

    /// <summary>
    /// Also sets the renderer's sorting order to yOrder for the start of the flight; the first
    /// landing replaces it.
    /// </summary>
    public void SetDirection(Vector3 direction, int yOrder){
        SetDirection(direction);
        GetComponent<Renderer>().sortingOrder = yOrder;
    }

    public virtual void Finish()
    {
        // Stopped objects skip FixedUpdate entirely; when finalLayer is left empty the sorting
        // layer is kept.
        isStopped = true;

        Renderer render = GetComponent<Renderer>();
        if (finalLayer.CompareTo(string.Empty) != 0)
        {
            render.sortingLayerName = finalLayer;
        }
    }

    //움직임 표현
    protected virtual void FixedUpdate()
    {
        if (isStopped)
        {
            return;
        }

        // Per step gravity of -0.004 is added to vertical speed, e.g. a start of 0.04 climbs and
        // returns to height 0 on the 19th step.
        verticalSpeed += gravity;
        casingHeight += verticalSpeed;
        angle += angularSpeed;
        if (casingHeight <= 0) //탄피가 땅에 닿으면(밑으로 내려가면)
        {
            casingHeight = 0; //탄피 높이 0
            verticalSpeed = 0; //수직 속도 0
            // Each landing cuts the bounce power by 0.01 to 0.02 by default, e.g. 0.04 to 0.025 to
            // 0.01, and the next cut below 0.005 finishes; surviving bounces also cut speed to
            // 70%.
            verticalSpeedStart -= Random.Range(bounce_min, bounce_max);

            if (verticalSpeedStart <= verticalSpeedStartMin)
            {
                Finish();
            }
            else
            {
                angularSpeed = Random.Range(angularSpeedMin, angularSpeedMax);//회전속도 다시 정하기
                verticalSpeed = verticalSpeedStart; //수직 속도를 수직 초기 속도로 설정
                speed *= 0.7f;
            }
            // Re-sorting on landing keeps lower objects drawn in front.
            ChangeSortingOrder();
        }
        // Rotate adds one step's angular speed, so the object has turned by `angle` since the throw.
        transform.Rotate(new Vector3(0f, 0f, angularSpeed));
        // shadowPosition is the ground point; the height is added to y only for the drawn
        // position.
        shadowPosition += direction * speed;
        Vector3 position = shadowPosition;
        position.y += casingHeight;
        transform.position = position; //물체의 위치
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        ContactPoint2D[] contacts = new ContactPoint2D[2];
        coll.GetContacts(contacts);

        // The vector from the centre to the first contact decides the bounce: within 45 degrees of
        // straight up the vertical direction flips, at any other angle the horizontal one does;
        // speed then drops to 70%.
        Vector2 normal = contacts[0].point - (Vector2)transform.position;
        if (Mathf.Abs(Vector2.Angle(normal, Vector3.up)) < 45) {
            direction.y = -direction.y;
        } else {
            direction.x = -direction.x;
        }
        speed *= 0.7f;
        ChangeSortingOrder();
    }

    protected void ChangeSortingOrder()
    {
        Renderer render = GetComponent<Renderer>();
        // e.g. y = 1.23 gives order -123, so objects lower on screen sort above higher ones.
        int order = -(int)(transform.position.y * 100f);
        render.sortingOrder = order;
    }
}
