/*
 * Keeps the player's party of up to four characters in a list ordered front to back, and drives
 * adding, removing, attacking, jumping, berserk mode and the game-over check. Awake finds the
 * factory, tile, GUI and sound managers by object name, reads which types are unlocked and asks
 * the factory to pre-generate them. Start then builds the first party, so Awake must run first.
 * Every add or remove goes through ResetCharacters, which relinks neighbours, repositions
 * followers, rebuilds characterTypeList and refills the attack timer. Each frame that is not
 * paused, Update advances the attack timer and runs the game-over and berserk-gauge checks.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour
{
    // members for filling the list
    private int availCharacter = 0;
    public EffectSoundManager effectManager;
    private GameManager gameManager;
    private TileManager tileManager;
    private CharacterFactory characterFactory;
    public GUIManager guiManager;
    /// <summary>
    /// Raised by ProcessBerserker once the gauge is full, and lowered again by BecomeBerserker.
    /// </summary>
    public MoveUpAndDown berserkerMenu;
    /// <summary>
    /// Set at the end of Start; if it is already true when Start runs, the party is not built
    /// there.
    /// </summary>
    public bool isInited = false;

    /// <summary>
    /// Count of unlocked types, summed once in AvailCheckInitiation. AddCharacter and
    /// CharacterMercenary.CanAddTier both keep the party smaller than or equal to this.
    /// </summary>
    public int AvailCharacterCount
    {
        get
        {
            return this.availCharacter;
        }
    }

    // dynamic members
    public List<CharacterBehaviour> characterList = new List<CharacterBehaviour>();
    /// <summary>
    /// Types of the party members in list order, rebuilt only by ResetCharacters;
    /// GetRandomCharacterType reads it to avoid picking a type twice.
    /// </summary>
    public List<CharacterType> characterTypeList = new List<CharacterType>();
    /// <summary>
    /// Unlocked flag for each of the twelve playable types, filled in Awake; only the true entries
    /// are counted in availCharacter and sent to the factory.
    /// </summary>
    private Dictionary<CharacterType, bool> characterAvail = new Dictionary<CharacterType, bool>();
    /// <summary>
    /// Horizontal gap used by GetOriginalPosition; each later slot sits this much further left.
    /// </summary>
    public int interval = 30;

    #region --- Interface ---

        public int NumberOfCharacters
        {
            get
            {
                return characterList.Count;
            }
        }

        public CharacterBehaviour FirstCharacterBehaviour
        {
            get
            {
                if( characterList.Count > 0 )
                {
                    return characterList[ 0 ];
                }
                return null;
            }
        }

        /// <summary>
        /// Left edge of the front character: centre x minus half its x scale, so x 10 with scale 20
        /// gives 0. With no party it returns -80.
        /// </summary>
        public float leftSideOfFirstCharacter
        {
            get
            {
                if( FirstCharacterBehaviour != null )
                {
                    return FirstCharacterBehaviour.transform.position.x - FirstCharacterBehaviour.transform.localScale.x / 2f;
                }
                return -80f;
            }
        }

        /// <summary>
        /// Right edge of the front character, centre x plus half its x scale; with no party it
        /// returns 0.
        /// </summary>
        public float rightSideOfFirstCharacter
        {
            get
            {
                if( FirstCharacterBehaviour != null )
                {
                    return FirstCharacterBehaviour.transform.position.x + FirstCharacterBehaviour.transform.localScale.x / 2f;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Gates for ProcessJumpCharacters and ProcessAttackCharacters; when false those calls do
        /// nothing.
        /// </summary>
        public bool isJumpAvail = true;
        public bool isAttackAvail = true;

        /// <summary>
        /// True once the list holds four members, the most AddCharacter allows.
        /// </summary>
        public bool IsFullParty
        {
            get
            {
                if( characterList == null )
                {
                    return false;
                }
                if( characterList.Count() > 3 )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Seconds since the last attack. Update counts it up to the front character's
        /// attackCoolTime, an attack resets it to 0, and ResetCharacters sets it straight to the
        /// cool time.
        /// </summary>
        private float attackPassed = 0.5f;

        /// <summary>
        /// Updated only when the last remaining member is removed, so it records what ended the
        /// run.
        /// </summary>
        public DieReasonType mostRecentDieReason = DieReasonType.DieDive;

    #endregion

    #region --- Unity ---
    
        /// <summary>
        /// Builds the opening party from the previous run's type list when there is one; otherwise
        /// it places the game's first type at the front.
        /// </summary>
        void Start()
        {
            if( !isInited )
            {

                // With no saved list, the party starts with only the configured first character.
                if( this.gameManager.previousCharacterTypeList == null )
                {
                    AddCharacter( GameManager.Instance.firstCharacterType, true );
                }
                else
                {
                    // An empty saved list also falls back to the first character; the loop below
                    // then adds nothing.
                    if( this.gameManager.previousCharacterTypeList.Count == 0 )
                    {
                        AddCharacter( GameManager.Instance.firstCharacterType, true );
                    }

                    foreach (CharacterType type in this.gameManager.previousCharacterTypeList)
                    {
                        // Saved types are appended in order, so the first saved type ends up in
                        // front. AddCharacter drops any beyond four or beyond the unlocked count.
                        AddCharacter( type, false );
                    }
                }
            }
            isInited = true;
        }

        /// <summary>
        /// Runs before Start, which relies on gameManager being set here. Each GameObject.Find
        /// needs an object with exactly that name in the scene.
        /// </summary>
        private void Awake()
        {
            this.gameManager = GameManager.Instance;
            this.characterFactory = GameObject.Find( "CharacterFactory" ).GetComponent<CharacterFactory>();
            this.tileManager = GameObject.Find( "TileManager" ).GetComponent<TileManager>();
            this.guiManager = GameObject.Find( "GUIManager" ).GetComponent<GUIManager>();
            this.effectManager = GameObject.Find( "EffectSoundManager" ).GetComponent<EffectSoundManager>();

            // Must come before the key list below is built, because it is what fills
            // characterAvail.
            this.AvailCheckInitiation();

            List<CharacterType> list = new List<CharacterType>( this.characterAvail.Keys );

            // Only the types flagged unlocked are passed, together with the first type and the
            // previous run's list.
            this.characterFactory.PreGenerateCharacters
                ( list.Where( n => {
                        return this.characterAvail[ n ] == true;
                    } ).ToList(), this.gameManager.firstCharacterType, this.gameManager.previousCharacterTypeList );

        }

        /// <summary>
        /// True if any type in the given list is unlocked; CharacterMercenary uses it to decide
        /// whether a tier is open. Returns false while characterAvail is still empty, before Awake
        /// has filled it.
        /// </summary>
        public bool IsCharacterAvailExistWithinGivenList( List<CharacterType> characterTypeInput )
        {
            if( this.characterAvail.Count() == 0 )
            {
                return false;
            }

            if( characterTypeInput.Any( n => {
                return this.characterAvail[ n ] == true;
            } ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For each playable type, reads the stored value under Card.characterHeader plus the type
        /// name. A value of exactly 1 marks the type unlocked and adds one to availCharacter; a
        /// missing key or any other value marks it locked. It only ever adds to the counter, and
        /// Awake is its only caller.
        /// </summary>
        private void AvailCheckInitiation()
        {
            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Archer.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Archer.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Archer ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Archer ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Fighter.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Fighter.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Fighter ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Fighter ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Thief.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Thief.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Thief ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Thief ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Mage.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Mage.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Mage ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Mage ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Princess.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Princess.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Princess ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Princess ] = false;
            }


            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Wizard.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Wizard.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Wizard ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Wizard ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Summoner.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Summoner.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Summoner ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Summoner ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Hunter.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Hunter.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Hunter ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Hunter ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.SharpShooter.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.SharpShooter.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.SharpShooter ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.SharpShooter ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Babarian.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Babarian.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Babarian ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Babarian ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.DemonHunter.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.DemonHunter.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.DemonHunter ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.DemonHunter ] = false;
            }

            if( DaldebexPrefer.HasKey( Card.characterHeader + CharacterType.Pirate.ToString() ) &&
                DaldebexPrefer.GetInt( Card.characterHeader + CharacterType.Pirate.ToString() ) == 1 )
            {
                this.characterAvail[ CharacterType.Pirate ] = true;
                this.availCharacter += 1;
            }
            else
            {
                this.characterAvail[ CharacterType.Pirate ] = false;
            }
        }

        /// <summary>
        /// Returns early while paused, so the attack timer, the game-over check and the
        /// berserk-gauge check all freeze together.
        /// </summary>
        void Update()
        {
            if( PauseManager.Instance.IsGamePaused )
            {
                return;
            }

            if( FirstCharacterBehaviour != null )
            {
                // Counting stops once the cool time is reached; ProcessAttackCharacters attacks
                // only after that point.
                if( this.attackPassed < this.FirstCharacterBehaviour.attackCoolTime )
                {
                    this.attackPassed += Time.deltaTime;
                }
            }

            CheckGameOver();

            ProcessBerserker();
        }

        /// <summary>
        /// Creates a character of the given type, or a random premade type not yet in the party
        /// when given Undecided, and puts it at the front or the back. Nothing is added while the
        /// front character is berserk, when four members are already present, or when the party is
        /// as large as the unlocked count. For example, with two unlocked types and two members the
        /// call has no effect.
        /// </summary>
        public void AddCharacter( CharacterType characterType, bool shouldPutThisCharacterFirstPlace )
        {
            if( FirstCharacterBehaviour != null && FirstCharacterBehaviour.IsBerserker )
            {
                return;
            }
            if( characterList.Count < this.availCharacter && characterList.Count < 4 )
            {
                CharacterBehaviour newCharacter;

                if( characterType != CharacterType.Undecided )
                {
                    newCharacter = characterFactory.GenerateCharacter( characterType );
                }
                else
                {
                    // Undecided comes back when every premade type is already in the party; the
                    // call then adds nothing.
                    CharacterType randomType = this.GetRandomCharacterType();
                    if( randomType == CharacterType.Undecided )
                    {
                        return;
                    }
                    else
                    {
                        newCharacter = characterFactory.GenerateCharacter( randomType );
                    }
                }
                
                newCharacter.InitAnimation();
                newCharacter.ShowAppearingParticleAnimation();

                Vector3 previousFirstCharacterPosition;
                // set front character's jump state
                bool frontCharacterJumpState = false;
                // With a party, the new lineup reuses the current front position. If the front is
                // rising (ySpeed above 0), the new front jumps after the reset so the line stays
                // mid-jump. With no party, slot 0 at (-40, 300, -2) is used.
                if( FirstCharacterBehaviour != null )
                {
                    // set position
                    previousFirstCharacterPosition = FirstCharacterBehaviour.transform.position;
                    // set state
                    if( FirstCharacterBehaviour.ySpeed > 0 )
                    {
                        frontCharacterJumpState = true;
                    }
                }
                else
                {
                    previousFirstCharacterPosition = GetOriginalPosition( 0 );
                }

                // Inserting at 0 makes the newcomer the leader the others follow; appending puts
                // it at the tail.
                if( shouldPutThisCharacterFirstPlace )
                {
                    characterList.Insert(0, newCharacter);
                }
                else
                {
                    characterList.Add(newCharacter);
                }

                // Relinks and repositions everyone and makes every member invincible.
                ResetCharacters( previousFirstCharacterPosition, true, frontCharacterJumpState );

                // Reaching exactly four members shows the full-party notice; after that, the size
                // check above refuses further adds.
                if( characterList.Count == 4 )
                {
                    GameObject.Find( "GUIManager" ).GetComponent<GUIManager>().ShowFullParty();
                }
            }
        }

        /// <summary>
        /// Collects every type the factory has premade that is not already in characterTypeList,
        /// then picks one uniformly. Random.Range with ints excludes the upper bound, so three
        /// candidates give an index of 0, 1 or 2. Returns Undecided when no candidate remains.
        /// </summary>
        private CharacterType GetRandomCharacterType()
        {
            // all type definition
            List<CharacterType> typeList = new List<CharacterType>();
            if( !CheckCharacterInTheList( CharacterType.Archer ) ) // first Archer
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Archer ) )
                {
                    typeList.Add( CharacterType.Archer );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Fighter ) ) // second Fighter
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Fighter ) )
                {
                    typeList.Add( CharacterType.Fighter );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Thief ) ) // third Thief
            {
                if(  this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Thief ) )
                {
                    typeList.Add( CharacterType.Thief );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Mage ) ) // fourth Mage
            {
                if(  this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Mage ) )
                {
                    typeList.Add( CharacterType.Mage );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Wizard ) ) // fifth Wizard
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Wizard ) )
                {
                    typeList.Add( CharacterType.Wizard );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Summoner ) ) // sixth Summoner
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Summoner ) )
                {
                    typeList.Add( CharacterType.Summoner );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Hunter ) ) // seventh Hunter
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Hunter ) )
                {
                    typeList.Add( CharacterType.Hunter );
                }
            }
            if( !CheckCharacterInTheList( CharacterType.Princess ) ) // eighth Princess
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Princess ) )
                {
                    typeList.Add( CharacterType.Princess );
                }
            }

            if( !CheckCharacterInTheList( CharacterType.SharpShooter ) ) // ninth SharpShooter
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.SharpShooter ) )
                {
                    typeList.Add( CharacterType.SharpShooter );
                }
            }

            if( !CheckCharacterInTheList( CharacterType.Babarian ) ) // tenth Babarian
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Babarian ) )
                {
                    typeList.Add( CharacterType.Babarian );
                }
            }

            if( !CheckCharacterInTheList( CharacterType.DemonHunter ) ) // eleventh DemonHunter
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.DemonHunter ) )
                {
                    typeList.Add( CharacterType.DemonHunter );
                }
            }

            if( !CheckCharacterInTheList( CharacterType.Pirate ) ) // twelfth Pirate
            {
                if( this.characterFactory.premadeCharacterTypes.Contains( CharacterType.Pirate ) )
                {
                    typeList.Add( CharacterType.Pirate );
                }
            }

            if( typeList.Count == 0 )
            {
                return CharacterType.Undecided;
            }

            int randomOffset = UnityEngine.Random.Range( 0, typeList.Count );

            return typeList[ randomOffset ];
        }
        
        /// <summary>
        /// Removes the first character and resets the others
        /// </summary>
        public void RemoveCharacter( bool byMonster )
        {
            // Nothing is removed while the front character is berserk or invincible, or after game
            // over. A party just reset with invincibility therefore cannot lose a member while
            // IsInvincible stays set.
            if (FirstCharacterBehaviour.IsBerserker || FirstCharacterBehaviour.IsInvincible || GameManager.Instance.isGameOver)
            {
                return;
            }

            // While the berserk menu is not locked up, a hit shrinks the gauge. Before stage 6 it
            // keeps three quarters (40 becomes 30); from stage 6 on it drops to 0. While the menu
            // is raised, the gauge is left alone.
            if (GameManager.Instance.shouldLockBerserker == false)
            {
                if (GameManager.Instance.stage < 6)
                    GameManager.Instance.BerserkerCollected = GameManager.Instance.BerserkerCollected * 3 / 4;
                else
                    GameManager.Instance.BerserkerCollected = 0;
            }

            if (OptionManager.Instance.Vibration)
                Handheld.Vibrate();

            // save last position for re-positioning
            Vector3 previousFirstCharacterPosition = FirstCharacterBehaviour.transform.position;

            // Death-cause flags are set on the removed member before its death animation starts.
            // The run's die reason is recorded only when that member was the last one.
            if( byMonster )
            {
                if( this.characterList.Count == 1 )
                {
                    this.mostRecentDieReason = DieReasonType.DieMonster;
                }
                this.characterList[ 0 ].DieByMonster = true;
                this.characterList[ 0 ].DieByBarrier = false;
            }
            else
            {
                if( this.characterList.Count == 1 )
                {
                    this.mostRecentDieReason = DieReasonType.DieBarrier;
                }
                this.characterList[ 0 ].DieByMonster = false;
                this.characterList[ 0 ].DieByBarrier = true;
            }
            this.characterList[ 0 ].DieAfterShowingAnimation();
            // Shifting every member one step forward and dropping the last slot removes the old
            // front. ResetCharacters then gives the new front the saved position, so it takes the
            // fallen member's place.
            for (int i = 0; i < characterList.Count - 1; i++)
            {
                this.characterList[ i ] = this.characterList[ i + 1 ];
            }
            this.characterList.RemoveAt( this.characterList.Count - 1 );
            
            ResetCharacters( previousFirstCharacterPosition, true, false );
            
            // An emptied party ends the game, unless game over was already triggered.
            if( this.characterList.Count == 0 && !gameManager.isGameOver )
            {
                gameManager.GameOver();
            }
        }

        /// <summary>
        /// Only the front character is told to jump; the method returns quietly on a missing or
        /// empty list.
        /// </summary>
        public void ProcessJumpCharacters()
        {
            if( this.characterList == null || this.characterList.Count < 1 || this.characterList[0] == null )
            {
                return;
            }

            if( isJumpAvail )
                this.characterList[ 0 ].ProcessJump();
        }

        /// <summary>
        /// Attacks with the front character once the timer has reached its cool time and the
        /// character is not berserk, then restarts the timer at 0.
        /// </summary>
        public void ProcessAttackCharacters()
        {
            if( isAttackAvail )
            {
                if( this.attackPassed >= this.FirstCharacterBehaviour.attackCoolTime &&
                   !this.FirstCharacterBehaviour.IsBerserker )
                {
                    this.characterList[ 0 ].ProcessAttack();
                    this.attackPassed = 0;
                }
            }
        }
    #endregion

    #region --- Private ---

        /// <summary>
        /// Reset all characters (positions / links / invincibility)
        /// </summary>
        private void ResetCharacters(Vector3 previousFirstCharacterPosition, bool shouldSetInvincible, bool shouldFirstJump)
        {
            // prevent character generation at initiation phase
            if( this.FirstCharacterBehaviour == null )
            {
                return;
            }

            // Rebuilt from scratch in the loop, so it matches the list order after every add or
            // remove.
            characterTypeList.Clear();

            for (int i = 0; i < characterList.Count; i++)
            {
                // stop jumping
                characterList[ i ].StopJumpingRelatedThings();

                // connect next character
                if (i != characterList.Count - 1)
                {
                    // Each member except the last is linked to the one behind it.
                    characterList[ i ].nextCharacter = characterList[ i + 1 ];
                }

                // set position
                if( i == 0 )
                {
                    // first character
                    characterList[ 0 ].previousCharacter = null;
                    // The leader takes the saved spot and has no one to follow.
                    characterList[ i ].transform.position = previousFirstCharacterPosition;
                    characterList[ 0 ].shouldFollow = false;

                    // jump to sync with previous character
                    if( shouldFirstJump )
                    {
                        characterList[ 0 ].ProcessJump();
                    }
                }
                else
                {
                    // other characters
                    characterList[ i ].previousCharacter = characterList[ i - 1 ];
                    // Followers take x and z from GetOriginalPosition but copy the y of the member
                    // ahead. For example, slot 2 with interval 30 goes to x -100 at slot 1's
                    // height.
                    characterList[ i ].transform.position = new Vector3(
                        GetOriginalPosition(i).x, characterList[ i - 1 ].transform.position.y, GetOriginalPosition(i).z );
                    characterList[ i ].shouldFollow = true;
                }

                // set invincible
                if( shouldSetInvincible )
                {
                    // When requested, every member becomes invincible, not only the leader.
                    characterList[ i ].IsInvincible = true;
                }

                // set character type list 
                characterTypeList.Add( characterList[ i ].characterType );
            }

            // set attack porgress to maximun
            this.attackPassed = this.FirstCharacterBehaviour.attackCoolTime;
        }

        /// <summary>
        /// Slot positions step left from x -40 by interval per index, at z -2. Index 0 gives (-40,
        /// 300, -2); index 1 with interval 30 gives x -70 and keeps that member's current y.
        /// Indices above 0 read characterList, so they must be valid list positions; index 0 also
        /// works on an empty list, which AddCharacter relies on.
        /// </summary>
        private Vector3 GetOriginalPosition(int index)
        {
            float xOffset = this.interval * index;
            if (index > 0)
            {
                return new Vector3(-40 - xOffset, characterList[index].transform.position.y, -2);
            }
            else
            {
                return new Vector3(-40 - xOffset, 300, -2);
            }
        }

        /// <summary>
        /// When the gauge reaches 99, the leader is not berserk, the menu is not already locked up
        /// and the mercenary panel is down, this raises the berserk menu. It also sets
        /// shouldLockBerserker, so the menu is raised only once. BecomeBerserker requires that
        /// flag, so this step has to happen first.
        /// </summary>
        private void ProcessBerserker()
        {
            if( FirstCharacterBehaviour == null )
            {
                return;
            }
            if (gameManager.BerserkerCollected >= 99 && FirstCharacterBehaviour.IsBerserker == false && gameManager.shouldLockBerserker == false && guiManager.mercMoveUpAndDown.isDown)
            {
                berserkerMenu.MoveUp();
                gameManager.shouldLockBerserker = true;
            }
        }

        /// <summary>
        /// Changes all characters to berserk mode
        /// </summary>
        public void BecomeBerserker()
        {
            // Refused while time is stopped, while ProcessBerserker has not raised the menu, or
            // after game over.
            if (Time.timeScale == 0){
                return;
            }
            if (gameManager.shouldLockBerserker == false){
                return;
            }
            if (gameManager.isGameOver){
                return;
            }
            
            // Every member is flagged berserk; the GUI and tile calls inside the loop run once per
            // member.
            foreach (CharacterBehaviour character in characterList)
            {
                guiManager.OnBerserkMode( true );
                character.IsBerserker = true;
                tileManager.SetAllTilesForBerserk();
            }
            gameManager.PlayBerserkStartSound();
            gameManager.ShowWhiteCard();
            // Clearing the lock lets ProcessBerserker raise the menu again when the gauge next
            // fills, and lets RemoveCharacter shrink the gauge again.
            gameManager.shouldLockBerserker = false;
            this.berserkerMenu.MoveDown();

            AchievementManager.Instance.goalCount.AddBerserkerCount();
        }

        /// <summary>
        /// Checks whether game is over or not
        /// </summary>
        private void CheckGameOver()
        {
            // Ends the game when the leader falls too low or drifts too far left. It checks
            // isGameOver first, so it does not call GameOver again once that flag is set.
            if( FirstCharacterBehaviour == null )
            {
                return;
            }
            
            if (gameManager.isGameOver == false)
            {
                // The floor is the tile bottom plus the leader's y scale; with bottom -300 and
                // scale 40, a leader below y -260 ends the run.
                if (FirstCharacterBehaviour.transform.position.y < this.tileManager.tileResetter.bottom + this.FirstCharacterBehaviour.transform.localScale.y ||
                    FirstCharacterBehaviour.transform.position.x < tileManager.leftEnd ||
                    this.NumberOfCharacters == 0)
                {
                    gameManager.GameOver();
                }
            }
        }

        /// <summary>
        /// Check existing character in characterTypeList
        /// </summary>
        /// <param name="characterType"></param>
        /// <returns></returns>
        private bool CheckCharacterInTheList(CharacterType characterType)
        {
            // Searches characterTypeList, the copy made by the last ResetCharacters, not
            // characterList itself.
            foreach (CharacterType type in characterTypeList)
            {
                if (characterType == type)
                {
                    return true;
                }
            }
            return false;
        }

    #endregion
}
