/*
 * A sliceable object that splits into two halves when something collides with it while play is
 * allowed. Child 0 and child 1 are the halves; children 2 and 3, if present, are short flash
 * effects. A hit sets the shared hit flag, broadcasts score and power-up events, spawns a splash
 * and shows the halves. ExtraUpdate then pushes the halves apart and hides the whole sprite. Once
 * the object is far below the screen and not rising, it is handed to Recycle, and CANDY_FELL is
 * broadcast if it was never hit. Reset restores the cached child positions, physics and sorting so
 * the object can be used again.
 */
using System.Collections;
using UnityEngine;

public class CandyObject : MonoBehaviour
{
    /// <summary>
    /// Delay counted down in ExtraUpdate after a hit, before the halves get their force and the
    /// whole sprite is hidden.
    /// </summary>
    protected float timeToWaitForStart;

    /// <summary>
    /// Set once per life by HandleCandyCollision2D and cleared by Reset; it blocks repeat slicing
    /// and marks a candy that leaves the screen as sliced rather than fallen.
    /// </summary>
    protected bool hit;

    private Transform splashTransform;

    /// <summary>
    /// Ensures the halves are pushed only once per hit, even though ExtraUpdate runs every frame.
    /// </summary>
    protected bool forceApplied;

    public AudioClip SliceClip;

    public GameConstants.POWERUPS_ENUM powerUpType;

    /// <summary>
    /// Passed with the slice and fall events, and turns on the delayed drag in ExtraUpdate; Reset
    /// clears it.
    /// </summary>
    public bool generatedAtPowerUp;

    protected Transform firstChild;

    protected Transform secondChild;

    /// <summary>
    /// Local-to-world start positions of the halves, captured once so Reset can put them back after
    /// they have flown apart.
    /// </summary>
    protected Vector3 itemOnePosition;

    protected Vector3 itemTwoPosition;

    protected Transform sliceEffect;

    protected Transform sliceEffect2;

    private Transform particlesTransform;

    private bool dragApplied;

    private Vector3 direction;

    /// <summary>
    /// Seconds before drag is added to a candy spawned by a power-up; Reset picks a new value
    /// between 0.05 and 0.4.
    /// </summary>
    private float timeToStartDragEffect = 0.05f;

    private SpriteRenderer childSpriteRenderer;

    private int firstChildSpriteRendererIndex;

    private string firstChildSortingLayerName;

    private Vector2 forceToApply;

    private void Awake()
    {
        ExtraAwake();
    }

    /// <summary>
    /// Caches the children, their start positions and the first half's sorting only while
    /// firstChild is null, so a repeat call just hides the halves and effects again. Effects are
    /// read only when there are more than two children, and then both index 2 and index 3 are
    /// expected.
    /// </summary>
    public virtual void ExtraAwake()
    {
        if (firstChild == null)
        {
            firstChild = gameObject.transform.GetChild(0);
            secondChild = gameObject.transform.GetChild(1);
            if (gameObject.transform.childCount > 2)
            {
                sliceEffect = gameObject.transform.GetChild(2);
                sliceEffect2 = gameObject.transform.GetChild(3);
            }

            itemOnePosition = firstChild.position;
            itemTwoPosition = secondChild.position;
            childSpriteRenderer = firstChild.GetComponent<SpriteRenderer>();
            firstChildSpriteRendererIndex = childSpriteRenderer.sortingOrder;
            firstChildSortingLayerName = childSpriteRenderer.sortingLayerName;
        }

        firstChild.gameObject.SetActive(false);
        secondChild.gameObject.SetActive(false);
        if (sliceEffect != null)
        {
            sliceEffect.gameObject.SetActive(false);
        }

        if (sliceEffect2 != null)
        {
            sliceEffect2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns a used candy to its unsliced state: root sprite and collider back on, motion and
    /// drag cleared, halves made kinematic, moved home and hidden.
    /// </summary>
    public virtual void Reset()
    {
        gameObject.GetComponent<Renderer>().enabled = true;
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;
        gameObject.GetComponent<Rigidbody2D>().drag = 0;
        GetComponent<Collider2D>().isTrigger = false;
        hit = false;
        forceApplied = false;
        generatedAtPowerUp = false;
        if (firstChild.GetComponent<Rigidbody2D>() != null)
        {
            firstChild.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            firstChild.GetComponent<Rigidbody2D>().angularVelocity = 0;
            firstChild.GetComponent<Rigidbody2D>().isKinematic = true;
        }

        if (secondChild.GetComponent<Rigidbody2D>() != null)
        {
            secondChild.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            secondChild.GetComponent<Rigidbody2D>().angularVelocity = 0;
            secondChild.GetComponent<Rigidbody2D>().isKinematic = true;
        }

        firstChild.position = itemOnePosition;
        secondChild.position = itemTwoPosition;
        firstChild.gameObject.SetActive(false);
        secondChild.gameObject.SetActive(false);
        // Integer-free float range, so any delay from 0.05 to 0.4 seconds is possible.
        timeToStartDragEffect = Random.Range(0.05f, 0.4f);
        dragApplied = false;
        // Gold candies had their root made kinematic and a GoldMover added to the first half when
        // sliced; both are undone here.
        if (powerUpType == GameConstants.POWERUPS_ENUM.gold)
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
            GoldMover component = firstChild.gameObject.GetComponent<GoldMover>();
            if (component != null)
            {
                DestroyImmediate(component);
            }
        }

        // Undoes the sorting layer and order set by ChangeRenderLayers.
        childSpriteRenderer.sortingLayerName = firstChildSortingLayerName;
        childSpriteRenderer.sortingOrder = firstChildSpriteRendererIndex;
    }

    private void Update()
    {
        ExtraUpdate();
    }

    /// <summary>
    /// Runs every frame for three separate jobs: the post-hit split, removal below the screen, and
    /// delayed drag for power-up candies.
    /// </summary>
    protected virtual void ExtraUpdate()
    {
        if (hit)
        {
            timeToWaitForStart -= Time.deltaTime;
            if (timeToWaitForStart <= 0f)
            {
                if (!forceApplied)
                {
                    forceApplied = true;
                    // Integer overload of Random.Range, so the value is a whole number from -50 to
                    // 49.
                    float xForceValue = Random.Range(-50, 50);
                    // For gold, only the second half is launched, with double the sideways force;
                    // the first half is driven by the GoldMover added in activateChildren.
                    if (powerUpType == GameConstants.POWERUPS_ENUM.gold)
                    {
                        AddRandomForceUp(secondChild, xForceValue * 2f);
                    }
                    else
                    {
                        // The halves get opposite sideways forces, so one flies left and one
                        // right; with 30 they get +30 and -30.
                        AddRandomForceUp(firstChild, xForceValue);
                        AddRandomForceUp(secondChild, -xForceValue);
                    }
                }

                // Called on every frame after the delay, not just once, so the whole sprite stays
                // hidden while the halves are visible.
                DisableSpriteRenderer();
            }
        }

        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
        float velocityY = GetComponent<Rigidbody2D>().velocity.y;
        // A viewport y of -0.4 is 40 percent of the screen height below the bottom edge. Requiring
        // a non-positive vertical velocity keeps candies that were launched from below and are
        // still rising.
        if (viewportPosition.y <= -0.4f && velocityY <= 0f)
        {
            if (!hit)
            {
                GlobalEventManager.Broadcast(GlobalEvent.CANDY_FELL, this, generatedAtPowerUp);
            }

            gameObject.Recycle();
        }

        if (generatedAtPowerUp)
        {
            timeToStartDragEffect -= Time.deltaTime;
            if (timeToStartDragEffect <= 0f && !dragApplied)
            {
                // Integer overload, so the drag is 2 or 3; dragApplied keeps it from being
                // rerolled.
                GetComponent<Rigidbody2D>().drag = Random.Range(2, 4);
                dragApplied = true;
            }
        }
    }

    public void ForceRemove()
    {
        gameObject.Recycle();
    }

    /// <summary>
    /// Draws the first half in front of other sprites.
    /// </summary>
    public void ChangeRenderLayers()
    {
        childSpriteRenderer.sortingLayerName = "foreground";
        childSpriteRenderer.sortingOrder = 2;
    }

    /// <summary>
    /// Listening to both stay and enter lets a candy already touching a collider be sliced once
    /// CAN_PLAY turns true.
    /// </summary>
    private void OnCollisionStay2D(Collision2D coll)
    {
        HandleCandyCollision2D(coll);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        HandleCandyCollision2D(collision);
    }

    /// <summary>
    /// Ignored while play is disabled or after the first hit, so one candy scores and broadcasts
    /// only once.
    /// </summary>
    public virtual void HandleCandyCollision2D(Collision2D collision)
    {
        if (!PlayerManager.CAN_PLAY || hit)
        {
            return;
        }

        // Turning the collider into a trigger stops further physical contact, so the candy no
        // longer bounces off what hit it.
        GetComponent<Collider2D>().isTrigger = true;
        hit = true;
        ProgressManager.ItemSliced();
        GlobalEventManager.Broadcast(GlobalEvent.CANDY_SLICED, this, generatedAtPowerUp);
        // Integer range 1 to 2, so the key is the object's name followed by "_1" or "_2" and must
        // exist in the splash dictionary.
        string splashName = name + "_" + Random.Range(1, 3);
        GameObject splash = CandyGenerator.spalashPrefabs[splashName].Spawn(transform.position);
        splash.GetComponent<FadeOut>().startProcess();
        if (powerUpType == GameConstants.POWERUPS_ENUM.fierce)
        {
            GlobalEventManager.Broadcast(GlobalEvent.REQUEST_ACTIVATE_FIERCE_MODE);
        }

        activateChildren();
        GlobalEventManager.Broadcast(GlobalEvent.SCORE_CHANGED, 1);
        if (powerUpType == GameConstants.POWERUPS_ENUM.gold)
        {
            GlobalEventManager.Broadcast(GlobalEvent.GOLD_CANDY_SLICED, this);
        }

        if (powerUpType == GameConstants.POWERUPS_ENUM.extraLife)
        {
            GlobalEventManager.Broadcast(GlobalEvent.LIFE_CANDY_SLICED, this);
        }

        if (powerUpType == GameConstants.POWERUPS_ENUM.extraTime)
        {
            GlobalEventManager.Broadcast(GlobalEvent.TIME_CANDY_SLICED, this);
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
    }

    /// <summary>
    /// Lets the half rotate with a random torque from -100 to 99, then applies the push in a
    /// coroutine.
    /// </summary>
    protected void AddRandomForceUp(Transform itemCreated, float forceToAdd)
    {
        if (itemCreated.GetComponent<Rigidbody2D>() != null)
        {
            itemCreated.GetComponent<Rigidbody2D>().isKinematic = false;
            itemCreated.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-100, 100));
        }

        StartCoroutine(addForced(itemCreated, forceToAdd));
    }

    /// <summary>
    /// WaitForSeconds(0) resumes no earlier than the next frame. The loop then adds five forces in
    /// that same frame, so a value of 20 gives a total of (100, 5).
    /// </summary>
    private IEnumerator addForced(Transform itemCreated, float xForceValue)
    {
        yield return new WaitForSeconds(0f);
        for (int i = 0; i < 5; i++)
        {
            if (itemCreated.GetComponent<Rigidbody2D>() != null)
            {
                itemCreated.GetComponent<Rigidbody2D>().isKinematic = false;
                itemCreated.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForceValue, 1f));
            }
        }
    }

    /// <summary>
    /// Shows both halves, picks one of the two flash effects at random (index 0 or 1), and hides
    /// them again 0.05 seconds later.
    /// </summary>
    protected void activateChildren()
    {
        firstChild.gameObject.SetActive(true);
        secondChild.gameObject.SetActive(true);
        firstChild.GetComponent<Renderer>().enabled = true;
        secondChild.GetComponent<Renderer>().enabled = true;
        firstChild.gameObject.SetActive(true);
        secondChild.gameObject.SetActive(true);
        int effectIndex = Random.Range(0, 2);
        if (effectIndex == 0)
        {
            if (sliceEffect != null)
            {
                sliceEffect.gameObject.SetActive(true);
            }
        }
        else if (effectIndex == 1 && sliceEffect2 != null)
        {
            sliceEffect2.gameObject.SetActive(true);
        }

        // A gold candy's root is frozen, and the first half gets a GoldMover that holds a back
        // reference to this candy.
        if (powerUpType == GameConstants.POWERUPS_ENUM.gold)
        {
            GetComponent<Rigidbody2D>().isKinematic = true;
            GoldMover goldMover = firstChild.gameObject.AddComponent<GoldMover>();
            goldMover.candyObject = this;
        }

        StartCoroutine(HideSliceEffect());
    }

    private IEnumerator HideSliceEffect()
    {
        yield return new WaitForSeconds(0.05f);
        if (sliceEffect != null)
        {
            sliceEffect.gameObject.SetActive(false);
        }

        if (sliceEffect2 != null)
        {
            sliceEffect2.gameObject.SetActive(false);
        }
    }

    protected void DisableSpriteRenderer()
    {
        gameObject.GetComponent<Renderer>().enabled = false;
    }
}
