/*
 * Controls the pinata horse hanging from a breakable joint. Each of the first two hits spawns a
 * sliced random item and a particle effect and makes the collider a trigger for 0.5 s. The third
 * hit requests fierce mode, breaks the joint, destroys the sibling objects, pushes two children
 * with mirrored values and removes the parent after 2 s. ForceDestroy does the same teardown
 * without fierce mode, 4 s after awake or after GAME_LOST.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HorseScript : CandyObject
{
    PolygonCollider2D colliderScript;
    private int numberOfHits = 0;

    /// <summary>
    /// Holds the first nine children of the parent, destroyed when the horse drops. The parent
    /// needs at least nine children, or GetChild throws.
    /// </summary>
    List<GameObject> childToRemoveWhenDestroyed = new List<GameObject>();
    HingeJoint2D jointToBreak;
    Transform parentItem;

    bool dyingElement = false;

    GameObject particleCreated ;

    public override void ExtraAwake()
    {
        base.ExtraAwake();
        parentItem = transform.parent;
        GameObject breakableJoint = GameObject.FindGameObjectWithTag("BreakableJoin");
        jointToBreak = breakableJoint.GetComponent<HingeJoint2D>();
        // Zero delay means ExtraUpdate applies the split force on the first frame after the third
        // hit.
        timeToWaitForStart = 0;

        for (var i = 0; i < 9; ++i)
        {
            childToRemoveWhenDestroyed.Add(parentItem.GetChild(i).gameObject);
        }
        GlobalEventManager.AddListener(GlobalEvent.GAME_LOST, GameLost);
        // Tears the horse down 4 s after awake even if it is never hit.
        StartCoroutine(ForceDestroy());
    }

    void OnDestroy()
    {
        GlobalEventManager.RemoveListener(GlobalEvent.GAME_LOST, GameLost);
    }

    void GameLost()
    {
        StartCoroutine(ForceDestroy());
    }

    IEnumerator ForceDestroy()
    {
        yield return new WaitForSeconds(4f);
        BreakJoinAndDropHorse();
        DestroyOtherGameObjects();
        // dyingElement blocks further hit handling, and the trigger collider stops physical
        // contacts.
        dyingElement = true;
        if (colliderScript == null)
        {
            colliderScript = gameObject.GetComponent<PolygonCollider2D>();
        }
        colliderScript.isTrigger = true;
        StartCoroutine(DestroyAfter());
    }

    private void DestroyOtherGameObjects()
    {
        for(int i = 0; i < childToRemoveWhenDestroyed.Count; i++)
        {
            Destroy(childToRemoveWhenDestroyed[i]);
        }
    }

    protected override void ExtraUpdate()
    {

        if (particleCreated != null)
        {
            particleCreated.transform.position = this.transform.position;
        }

        if (numberOfHits > 2)
        {
            timeToWaitForStart -= Time.deltaTime;

            if (timeToWaitForStart <= 0)
            {
                if (!forceApplied)
                {
                    forceApplied = true;

                    // The integer Random.Range gives -50 to 49. The two children receive opposite
                    // values, and forceApplied limits this to one time.
                    float delta = UnityEngine.Random.Range(-50, 50);
                    AddRandomForceUp(firstChild, delta);
                    AddRandomForceUp(secondChild, -delta);
                }

                DisableSpriteRenderer();
            }
        }
    }

    override public void HandleCandyCollision2D(Collision2D collision)
    {
        if (PlayerManager.CAN_PLAY && !dyingElement)
        { 

            // Becoming a trigger at once stops further contacts from counting. For hits one and
            // two, Reactivate restores collisions 0.5 s later.
            this.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;
            if (colliderScript == null)
            {
                colliderScript = gameObject.GetComponent<PolygonCollider2D>();
            }
            GlobalEventManager.Broadcast<Transform>(GlobalEvent.GENERATE_RANDOM_CANDY_ITEM_AND_SLICED, transform);
            numberOfHits++;
           
            // Example: hits 1 and 2 only slice and spawn the effect. Hit 3 sets numberOfHits to 3
            // and starts the breakdown.
            if (numberOfHits > 2)
            {
                activateChildren();

                GlobalEventManager.Broadcast(GlobalEvent.REQUEST_ACTIVATE_FIERCE_MODE);
                BreakJoinAndDropHorse();
                DestroyOtherGameObjects();
    
            }
            GlobalEventManager.Broadcast(GlobalEvent.PINATA_SLICED);
            DOCreation();
            colliderScript.isTrigger = true;
            if (numberOfHits <= 2)
            {
                StartCoroutine(Reactivate());
            }

            if (numberOfHits > 2)
            {

                dyingElement = true;
                StartCoroutine(DestroyAfter());
            }

            if (numberOfHits > 2)
            {
                StartCoroutine(DestroyAfter());
            }
        }
    }

    void BreakJoinAndDropHorse()
    {
        // A tiny break force lets physics break the hinge almost at once, which drops the horse.
        jointToBreak.breakForce = 0.1f;
    }

    void DOCreation()
    {
        // The effect takes the horse's name and follows its position each frame in ExtraUpdate.
        particleCreated = Instantiate(Setup.pinata) as GameObject;
        particleCreated.name = name;
        particleCreated.transform.position = this.transform.position;
        var p = particleCreated.GetComponent<SeventyOneSquared.PDUnity>();
        p.Running = true;
    }
    IEnumerator Reactivate()
    {
        yield return new WaitForSeconds(0.5f);
        colliderScript.isTrigger = false;
    }

    IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(2.0f);
        Destroy(parentItem.gameObject);
    }
}
