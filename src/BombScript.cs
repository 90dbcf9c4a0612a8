/*
 * Drives one falling bomb. It announces itself on Start, and it turns half-transparent and
 * unhittable when fierce mode is activated. It returns through Recycle once it falls below the
 * camera. On its first counted hit it shakes the camera, broadcasts BOMB_HIT, freezes and destroys
 * itself at the end of that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombScript : CandyObject
{

    private float currentAngle;
    private bool bombHitAlready;
    private bool isGhostBomb;

    // Use this for initialization
    void Start()
    {
        GlobalEventManager.Broadcast<BombScript>(GlobalEvent.BOMB_GENERATED, this);
        GlobalEventManager.AddListener(GlobalEvent.FIERCE_MODE_ACTIVATED, GhostBomb);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(this.transform.position);
        float velocityY = this.transform.GetComponent<Rigidbody2D>().velocity.y;
        // Viewport y at or below 0 is the bottom edge of the main camera. Requiring non-positive
        // vertical velocity keeps a bomb that is still rising from below from being recycled.
        if (pos.y <= 0.0f && velocityY <= 0.0f)
        {
            GlobalEventManager.Broadcast<CandyObject, bool>(GlobalEvent.CANDY_FELL, this, false);
            this.gameObject.Recycle();
        }
    }

    private void OnDestroy()
    {
        GlobalEventManager.RemoveListener(GlobalEvent.FIERCE_MODE_ACTIVATED, GhostBomb);
    }

    public void GhostBomb()
    {
        isGhostBomb = true;
        var spriteRenderer = GetComponent<SpriteRenderer>();
        // Only the alpha changes, to 0.5. The isGhostBomb flag then makes HandleCandyCollision2D
        // ignore the bomb.
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.5f);
    }

    public override void ExtraAwake()
    {

    }

    public override void Reset()
    {
        isGhostBomb = false;
        var spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
    }

    override public void HandleCandyCollision2D(Collision2D collision)
    {
        // bombHitAlready lets only the first contact count, so further contacts before destruction
        // do not shake or broadcast again.
        if (PlayerManager.CAN_PLAY && !bombHitAlready && !isGhostBomb)
        {
            bombHitAlready = true;
            GlobalEventManager.Broadcast(GlobalEvent.SHAKE_CAMERA);
            hit = true;
            GlobalEventManager.Broadcast<BombScript>(GlobalEvent.BOMB_HIT, this);
            Vector3 a = gameObject.transform.position;
            Vector3 b = collision.contacts[0].point;
            Vector3 c = b - a;
            float rotate = 0;
            rotate = Vector3.Angle(a, b);
            c.Normalize();
            // Kinematic stops physics from moving the bomb. DestroyAfter waits for the end of the
            // frame, so base handling and this frame's listeners still find the object.
            gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            StartCoroutine(DestroyAfter());
            base.HandleCandyCollision2D(collision);
        }
    }

    IEnumerator DestroyAfter()
    {      
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    void DestroyAndReleaseItems()
    {

    }
}
