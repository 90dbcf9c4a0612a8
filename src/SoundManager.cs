/*
 * Plays one-shot sound effects in response to global game events. Awake subscribes one handler per
 * event on GlobalEventManager and loads clips from Resources. OnDestroy removes the same handlers
 * with the same type arguments. Each handler first checks the static PlayerManager.playSound flag,
 * then calls AudioSource.PlayClipAtPoint at a fixed point, so no AudioSource lives on this object.
 * The slice and pinata handlers pick a random clip from a list filled in Awake. The rest play one
 * fixed clip, either assigned in the Inspector or loaded by path.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
    /// <summary>
    /// Inspector-assigned clip for ordinary candy spawns; when it is left null,
    /// PlayCandyGenerationSound stays silent.
    /// </summary>
    public AudioClip CandyGeneratorClip;
    /// <summary>
    /// Inspector-assigned clip played on BOMB_GENERATED; null means no sound.
    /// </summary>
    public AudioClip BombGeneratedClip;
    public AudioClip BombHitClip;

    /// <summary>
    /// Loaded by path in Awake. Resources.Load yields null when the asset is missing, and the cast
    /// yields null when the asset is not an AudioClip.
    /// </summary>
    private AudioClip bombHitClip;
    private AudioClip loseLifeClip;
    private AudioClip tickSound;
    private AudioClip collectGiftClip;
    private AudioClip collectCoinClip;
    private AudioClip coinsClip;
    private AudioClip boxShakingClip;
    private AudioClip boxOpen;

    /// <summary>
    /// Random pools for slice sounds. Awake adds eight entries here and three to pinataSliceSound
    /// even when a load returns null, so both counts are fixed.
    /// </summary>
    private List<AudioClip> slicingClips = new List<AudioClip>();
    private List<AudioClip> pinataSliceSound = new List<AudioClip>();

    /// <summary>
    /// Z of the point where every clip is played; x and y are always zero.
    /// </summary>
    private float cameraZ = -10f;

    void Awake()
    {
        
        // Each AddListener here has a RemoveListener in OnDestroy with the same event, type
        // arguments and method, so keep the two blocks in step when adding or changing an event.
        GlobalEventManager.AddListener<CandyObject>(GlobalEvent.CANDY_GENERATED, PlayCandyGenerationSound);
        GlobalEventManager.AddListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, PlayCandySlicedSound);
        GlobalEventManager.AddListener(GlobalEvent.PLAY_SLICESOUND_ONLY, PlayCandySlicedSoundItem);
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_GENERATED, PlayBombSound);
        GlobalEventManager.AddListener<BombScript>(GlobalEvent.BOMB_HIT, PlayBombHitSound);
        GlobalEventManager.AddListener(GlobalEvent.PINATA_SLICED, PlaySliceSound);
        GlobalEventManager.AddListener(GlobalEvent.TICK_SELECTION, TickSelection);
        GlobalEventManager.AddListener(GlobalEvent.LOST_LIFE, PlayLifeLost);
        GlobalEventManager.AddListener(GlobalEvent.PLAY_GIFT_MIDDLE_SOUND, PlayCollectGiftSound);
        GlobalEventManager.AddListener(GlobalEvent.COIN_COLLECTED, PlayCoinCollectedSound);
        GlobalEventManager.AddListener(GlobalEvent.COINS_SPREAD, PlayCoinsSpreadSound);
        GlobalEventManager.AddListener(GlobalEvent.BOX_SHAKING_START, PlayBoxShakingSound);
        GlobalEventManager.AddListener(GlobalEvent.BOX_OPEN, PlayBoxOpenSound);

        // The order of this list carries no meaning, since every pick from it is random.
        AudioClip clip = Resources.Load("sounds/slice_apple") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_banana") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_bomb") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_kiwifriut") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_pear") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_strawberry") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_tomato") as AudioClip;
        slicingClips.Add(clip);
        clip = Resources.Load("sounds/slice_watermelon") as AudioClip;
        slicingClips.Add(clip);

        tickSound = Resources.Load("sounds/TickSound2") as AudioClip;

        clip = Resources.Load("sounds/pinata1") as AudioClip;
        pinataSliceSound.Add(clip);
        clip = Resources.Load("sounds/pinata2") as AudioClip;
        pinataSliceSound.Add(clip);
        clip = Resources.Load("sounds/pinata3") as AudioClip;
        pinataSliceSound.Add(clip);

        bombHitClip = Resources.Load("sounds/bomb3") as AudioClip;
        loseLifeClip = Resources.Load("sounds/loselife") as AudioClip;
        collectGiftClip = Resources.Load("sounds/Collected-Gift") as AudioClip;
        collectCoinClip = Resources.Load("sounds/Collect-Coin") as AudioClip;
        coinsClip = Resources.Load("sounds/Coins") as AudioClip;
        boxShakingClip = Resources.Load("sounds/Box shaking") as AudioClip;
        boxOpen = Resources.Load("sounds/box-open") as AudioClip;
    }

    /// <summary>
    /// Unsubscribes each handler registered in Awake, matching each call's event and generic
    /// signature.
    /// </summary>
    void OnDestroy()
    {
        GlobalEventManager.RemoveListener<CandyObject>(GlobalEvent.CANDY_GENERATED, PlayCandyGenerationSound);
        GlobalEventManager.RemoveListener<CandyObject, bool>(GlobalEvent.CANDY_SLICED, PlayCandySlicedSound);
        GlobalEventManager.RemoveListener(GlobalEvent.PLAY_SLICESOUND_ONLY, PlayCandySlicedSoundItem);
        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_GENERATED, PlayBombSound);
        GlobalEventManager.RemoveListener<BombScript>(GlobalEvent.BOMB_HIT, PlayBombHitSound);
        GlobalEventManager.RemoveListener(GlobalEvent.PINATA_SLICED, PlaySliceSound);
        GlobalEventManager.RemoveListener(GlobalEvent.TICK_SELECTION, TickSelection);
        GlobalEventManager.RemoveListener(GlobalEvent.LOST_LIFE, PlayLifeLost);
        GlobalEventManager.RemoveListener(GlobalEvent.PLAY_GIFT_MIDDLE_SOUND, PlayCollectGiftSound);
        GlobalEventManager.RemoveListener(GlobalEvent.COIN_COLLECTED, PlayCoinCollectedSound);
        GlobalEventManager.RemoveListener(GlobalEvent.COINS_SPREAD, PlayCoinsSpreadSound);
        GlobalEventManager.RemoveListener(GlobalEvent.BOX_SHAKING_START, PlayBoxShakingSound);
        GlobalEventManager.RemoveListener(GlobalEvent.BOX_OPEN, PlayBoxOpenSound);
    }

    private void TickSelection()
    {
        // The flag is read on every event, so toggling sound takes effect on the next event
        // without resubscribing.
        if (!PlayerManager.playSound)
            return;

        if (tickSound != null)
        {
            // PlayClipAtPoint creates a temporary audio object at this point and disposes of it
            // when the clip ends, so overlapping events play overlapping sounds.
            AudioSource.PlayClipAtPoint(tickSound, new Vector3(0, 0, cameraZ));
        }
    }

    private void PlayBombSound(BombScript bomb)
    {
        if (!PlayerManager.playSound)
            return;

        if (BombGeneratedClip != null)
        {
            AudioSource.PlayClipAtPoint(BombGeneratedClip, new Vector3(0, 0, cameraZ));
        }
    }

    /// <summary>
    /// The BombScript argument is not inspected, so every bomb hit plays the same clip.
    /// </summary>
    private void PlayBombHitSound(BombScript script)
    {
        if (!PlayerManager.playSound)
            return;

        if (bombHitClip != null)
        {
            AudioSource.PlayClipAtPoint(bombHitClip, new Vector3(0, 0, cameraZ));
        }
    }

    private void PlayLifeLost()
    {
        if (!PlayerManager.playSound)
            return;

        if (loseLifeClip != null)
        {
            AudioSource.PlayClipAtPoint(loseLifeClip, new Vector3(0, 0, cameraZ));
        }
    }

    private void PlayCandyGenerationSound(CandyObject candyObject)
    {
        if (!PlayerManager.playSound)
            return;

        // Only plain candies sound on spawn, because power-up candies and BombScript instances are
        // skipped here. Bomb spawns are handled by PlayBombSound on BOMB_GENERATED.
        if (candyObject.powerUpType == GameConstants.POWERUPS_ENUM.none && !(candyObject is BombScript))
        {
            if (CandyGeneratorClip != null)
            {
                AudioSource.PlayClipAtPoint(CandyGeneratorClip, new Vector3(0, 0, cameraZ));
            }
        }
    }

    private void PlayCandySlicedSound(CandyObject candyObject, bool atPowerUpGeneration)
    {
        if (!PlayerManager.playSound)
            return;

        // Bombs are excluded, so a bomb passed with this event makes no sound here. The slice_bomb
        // entry can still be picked for other candies.
        if (!(candyObject is BombScript))
        {
            // Random.Range with int bounds excludes the maximum, so with eight clips the index
            // runs from 0 to 7.
            AudioClip clip = this.slicingClips[UnityEngine.Random.Range(0, slicingClips.Count)];
            AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, cameraZ));
        }
    }

    /// <summary>
    /// Plays a random slice clip with no candy to inspect, so unlike PlayCandySlicedSound it has no
    /// bomb check.
    /// </summary>
    private void PlayCandySlicedSoundItem()
    {
        if (!PlayerManager.playSound)
            return;

        AudioClip clip = this.slicingClips[UnityEngine.Random.Range(0, slicingClips.Count)];
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, cameraZ));
    }

    private void PlaySliceSound()
    {
        if (!PlayerManager.playSound)
            return;

        // Uses the same random pick as the slice handlers, over the three pinata clips, so the
        // index runs from 0 to 2.
        AudioClip clip = this.pinataSliceSound[UnityEngine.Random.Range(0, pinataSliceSound.Count)];
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, cameraZ));        
    }

    /// <summary>
    /// This handler and the ones after it take no event arguments and play their clip straight
    /// after the sound-flag check.
    /// </summary>
    private void PlayCollectGiftSound()
    {
        if (!PlayerManager.playSound)
            return;

        AudioSource.PlayClipAtPoint(collectGiftClip, new Vector3(0, 0, cameraZ));
    }

    private void PlayCoinCollectedSound()
    {
        if (!PlayerManager.playSound)
            return;

        AudioSource.PlayClipAtPoint(collectCoinClip, new Vector3(0, 0, cameraZ));
    }

    private void PlayCoinsSpreadSound()
    {
        if (!PlayerManager.playSound)
            return;

        AudioSource.PlayClipAtPoint(coinsClip, new Vector3(0, 0, cameraZ));
    }

    private void PlayBoxShakingSound()
    {
        if (!PlayerManager.playSound)
            return;

        AudioSource.PlayClipAtPoint(boxShakingClip, new Vector3(0, 0, cameraZ));
    }

    private void PlayBoxOpenSound()
    {
        if (!PlayerManager.playSound)
            return;

        AudioSource.PlayClipAtPoint(boxOpen, new Vector3(0, 0, cameraZ));
    }
}
