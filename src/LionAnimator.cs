/*
 * Runs a lion that patrols between x = -12.5 and 12.5 and switches to an attack walk when a ray
 * finds prey ahead. When it touches the player it stages a one-second fight. Start caches the
 * player's components and the bunny cluster, then builds the lion's macros. FixedUpdate hunts and
 * moves only while no fight routine runs. OnTriggerEnter starts FightPlayer, which hides the
 * player characters and disables control, then sways a spawned lion_attack object. Afterwards it
 * restores the player, boosts it away and returns the lion to walking. If a fight is still
 * running, OnPool restores player control and the shadow and pools the attack object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LionAnimator : CharacterAnimator
{
    /// <summary>
    /// Wrap period for the attack object's sine sway in FightPlayer.
    /// </summary>
    float twoPi = Mathf.PI*2;
    /// <summary>
    /// Units per second. In FixedUpdate, Time.deltaTime is the fixed step, so at a 0.02 s step the
    /// lion moves 0.045 units each step.
    /// </summary>
    float walkSpeed = 2.25f;
    PlayerScript playerScript;
    JetPack jetPack;
    Shadow playerShadow;

    JetBunnyAnimator jetBunnyAnimator;
    BunnyClusterAnimator bunnyClusterAnimator;
    BunnyCluster bunnyCluster;
    
    AudioSource sfxSource;
    public AudioClip fightSound;
    public AudioClip directionChangeSound;
    public AudioClip spyPreySound;

    /// <summary>
    /// Set while the object is pooled; FixedUpdate returns at once then.
    /// </summary>
    bool pooled = false;

    public Transform preycastOrigin;
    public float preycastDistance = 5f;
    public LayerMask preyLayer;
    
    void OnSpawn()
    {
        pooled = false;
        // Faces toward the centre: spawned at x = -8 it walks right, at x = 3 it walks left, and
        // at x = 0 it faces left.
        faceRight = transform.position.x < 0;
        PlayAnimation( "shown" );
        // shown plays with StopAll, so walk has to come after it or the walk blend would be
        // stopped.
        PlayAnimation( "walk" );
    }
    void OnPool()
    {
        pooled = true;
        StopAnimation();
        StopAllCoroutines();
        // Reverses FightPlayer's control and shadow changes, using the same gameplay-mode check
        // that FightPlayer's own ending uses.
        if( fighting )
        {
            if( CampaignMode.instance.isInGamePlayMode )
            {
                playerScript.enabled = true;
                jetPack.enabled = true;
            }
            playerShadow.hidden = false;
            fighting = false;
        }
        // The coroutine that would pool the attack object was just stopped, so it is returned here
        // instead.
        if( lionAttack )
        {
            SpawnDirector.PoolObject( lionAttack.gameObject );
            lionAttack = null;
        }
        // Cleared so a respawned lion can patrol and fight again.
        inFightPlayerRoutine = false;
    }
    void Start()
    {
        // Runs once. It needs an Audio/SFX object, a Player-tagged object and a
        // Player/bunny_cluster child; without them the GetComponent calls throw.
        sfxSource = GameObject.Find( "Audio/SFX" ).GetComponent<AudioSource>();
        
        GameObject player = GameObject.FindGameObjectWithTag( "Player" );
        playerScript = player.GetComponent<PlayerScript>();
        jetPack = player.GetComponent<JetPack>();
        playerShadow = player.GetComponent<Shadow>();
        jetBunnyAnimator = player.GetComponent<JetBunnyAnimator>();

        GameObject bunnyClusterObject = GameObject.Find( "Player/bunny_cluster" );
        bunnyCluster = bunnyClusterObject.GetComponent<BunnyCluster>();
        bunnyClusterAnimator = bunnyClusterObject.GetComponent<BunnyClusterAnimator>();

        
        //Set up sprite face changes
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
        ChangeableSprite head =         changeableSprites.Where( item => item.name == "head_mc" ).FirstOrDefault();
        
        head.AddNewAnimation( "idle", 0, 0, 0, WrapMode.ClampForever );
        head.AddNewAnimation( "attack", 1, 1, 0, WrapMode.ClampForever );

        // stand sits beneath the walk clips. SyncLayer(1) keeps walk and walk_attack at the same
        // point in their cycle, so blending between them does not jump the stride.
        animation["stand"].layer = 0;
        animation["walk"].layer = 1;
        animation["walk_attack"].layer = 1;
        animation.SyncLayer( 1 );
        
        animationMacros = new Dictionary<string, System.Action>()
        {
            {"idle", () =>
                {
                    GetChangableSprite( "head_mc" ).SetCurrentAnimation( "idle" );
                    animation.Play( "idle", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"stand", () =>
                {
                    GetChangableSprite( "head_mc" ).SetCurrentAnimation( "idle" );
                    animation.Play( "stand" );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"walk", () =>
                {
                    GetChangableSprite( "head_mc" ).SetCurrentAnimation( "idle" );
                    // Stops stand, then over 0.3 seconds blends walk_attack toward weight 0 and
                    // walk toward 1. walk_attack does the reverse, and each sets the matching head
                    // sprite.
                    animation.Stop( "stand" );
                    animation.Blend( "walk_attack", 0, 0.3f );
                    animation.Blend( "walk", 1, 0.3f );
                    animation.wrapMode = WrapMode.Loop;
                }
            },
            {"walk_attack", () =>
                {
                    GetChangableSprite( "head_mc" ).SetCurrentAnimation( "attack" );
                    animation.Stop( "stand" );
                    animation.Blend( "walk", 0, 0.3f );
                    animation.Blend( "walk_attack", 1, 0.3f );
                    animation.wrapMode = WrapMode.Loop;
                }
            },
            {"hidden", () =>
                {
                    animation.Play( "hidden", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"shown", () =>
                {
                    animation.Play( "shown", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
        };
    }
    void FixedUpdate()
    {
        // During a fight routine, or while pooled, the lion neither hunts nor moves.
        if( inFightPlayerRoutine || pooled )
        {
            return;
        }
        
        RaycastHit hit;
        hit = new RaycastHit();
        // The ray starts at the origin flattened to z = 0 and points along the facing direction.
        // It reaches preycastDistance and hits only preyLayer.
        if( Physics.Raycast( new Vector3( preycastOrigin.position.x, preycastOrigin.position.y, 0 ), Vector3.right*(faceRight ? 1 : -1), out hit, preycastDistance, (int)preyLayer ) )
        {
            // Switching only when the state differs keeps the sound from replaying on every
            // physics step while prey stays in sight.
            if( currentAnimation != "walk_attack" )
            {
                PlayAnimation( "walk_attack" );
                sfxSource.PlayOneShot( spyPreySound );
            }
        }
        else if( currentAnimation != "walk" )
        {
            PlayAnimation( "walk" );
        }
        
        // Only the two walk states move the lion, so stand, idle and hidden keep it in place.
        if( currentAnimation == "walk" || currentAnimation == "walk_attack" )
        {
            transform.position += Vector3.right*(faceRight ? 1 : -1)*walkSpeed*Time.deltaTime;
            // The turn happens only after the lion passes the bound, so it can overshoot by one
            // step before walking back.
            if( faceRight && transform.position.x > 12.5f )
            {
                faceRight = false;
            }
            else if( !faceRight && transform.position.x < -12.5f )
            {
                faceRight = true;
            }
        }
    }
    bool inFightPlayerRoutine = false;
    bool fighting = false;
    Transform lionAttack;
    void OnTriggerEnter( Collider col )
    {
        Debug.Log( "lion collider entered trigger " + col.name );
        // inFightPlayerRoutine stays set through the post-fight waits, so touching the lion again
        // during that time starts no new fight.
        if( col.gameObject.tag == "Player" && !inFightPlayerRoutine )
        {
            StartCoroutine( "FightPlayer", col.gameObject );
        }
    }
    
    IEnumerator FightPlayer( GameObject playerObject )
    {
        // fighting covers only the part that changes the player. inFightPlayerRoutine lasts until
        // the lion walks again.
        inFightPlayerRoutine = fighting = true;
        sfxSource.PlayOneShot( fightSound );
        
        jetBunnyAnimator.PlayAnimation( "hidden" );
        bunnyClusterAnimator.PlayAnimation( "0" );
        PlayAnimation( "hidden" );
        
        lionAttack = SpawnDirector.instance.SpawnAtWorldPosition( "lion_attack", transform.position );
        
        float fightForTime = 1;
        
        playerScript.enabled = false;
        jetPack.paused = true;
        playerShadow.hidden = true;
        playerScript.StopFire();

        yield return null;
        
        PlayAnimation( "idle" );
        
        
        float t = 0;
        // For one second the attack object sways around the lion with an x offset of sin(t*8). At
        // t = 0.2 it is about 1 unit right, and a full swing takes 2π/8 ≈ 0.79 s.
        while( t < fightForTime )
        {
            t += Time.deltaTime;
            lionAttack.position = transform.position + Vector3.right*Mathf.Sin( Mathf.Repeat( t*8, twoPi ) );
            
            yield return null;
        }
        
        SpawnDirector.PoolObject( lionAttack.gameObject );
        lionAttack = null;
        // The lion turns round after each fight.
        faceRight = !faceRight;
        
        PlayAnimation( "shown" );

        jetBunnyAnimator.PlayAnimation( "idle" );
        // Cluster animation names are bunny counts capped at 5: with 7 bunnies it plays "5", with
        // 2 it plays "2".
        bunnyClusterAnimator.PlayAnimation( "" + Mathf.Min( bunnyCluster.numBunnies, 5 ) );
        
        if( CampaignMode.instance.isInGamePlayMode )
        {
            Debug.Log( "Fight ended whilst in gameplay mode" );
            playerScript.enabled = CampaignMode.instance.isInGamePlayMode;
            
            // The boost point is 2 units behind the lion's new facing: when facing right, it is 2
            // units to the lion's left.
            playerScript.Boost( transform.position + Vector3.right*(faceRight ? -2 : 2) );

        }
        playerShadow.hidden = false;
        // fighting is cleared before the waits, so an OnPool call from here on does not repeat the
        // player restore.
        fighting = false;


        // The lion then waits 3 seconds, plays the full stand clip and walks again. Only then can
        // it move or fight again.
        yield return new WaitForSeconds( 3 );
        
        PlayAnimation( "stand" );
        yield return new WaitForSeconds( animation[ "stand" ].length );
        PlayAnimation( "walk" );
        
        inFightPlayerRoutine = false;
    }
}
