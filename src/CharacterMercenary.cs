/*
 * Adds a random party member drawn from one of three inspector-set tier lists. Before adding, it
 * checks that the tier has an unlocked type, that the leader is not berserk and that the party has
 * room. The chosen type is one not already in the party, picked in shuffled order, and it is
 * handed to CharacterManager.AddCharacter to go in front.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class CharacterMercenary : MonoBehaviour
{
    public CharacterManager characterManager;

    public List<CharacterType> characterTier1;
    public List<CharacterType> characterTier2;
    public List<CharacterType> characterTier3;

    public List<int> rubyPriceByTier;

    #region --- Unity ---

        private void Start()
        {
            this.Init();
        }

        public void Init()
        {

        }

        /// <summary>
        /// Returns true when the checks pass and the add is attempted, and false otherwise.
        /// </summary>
        public bool AddCharacterWithTierAfterTest( int tier )
        {
            if( this.CanAddTier( tier ) )
            {
                AddCharacterWithTier( tier );
                return true;
            }

            return false;
        }

        public bool CanAddTier( int targetTier )
        {
            if( !IsLockOpened( targetTier ) )
            {
                return false;
            }

            if( this.characterManager.FirstCharacterBehaviour != null )
            {
                if( this.characterManager.FirstCharacterBehaviour.IsBerserker )
                {
                    return false;
                }
            }

            // Room means fewer members than both the unlocked count and four; with three unlocked
            // types and three members there is none.
            if( this.characterManager.characterList.Count <
                ( Mathf.Min( this.characterManager.AvailCharacterCount, 4 ) ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A tier counts as open when at least one of its types is unlocked; tier numbers other
        /// than 1 to 3 always pass.
        /// </summary>
        public bool IsLockOpened( int targetTier )
        {
            if( targetTier == 1 )
            {
                if( !this.characterManager.IsCharacterAvailExistWithinGivenList( this.characterTier1 ) )
                {
                    return false;
                }
            }
            else if( targetTier == 2 )
            {
                if( !this.characterManager.IsCharacterAvailExistWithinGivenList( this.characterTier2 ) )
                {
                    return false;
                }
            }
            else if( targetTier == 3 )
            {
                if( !this.characterManager.IsCharacterAvailExistWithinGivenList( this.characterTier3 ) )
                {
                    return false;
                }
            }

            return true;
        }

        private void AddCharacterWithTier( int tier )
        {
            // Tiers other than 1 to 3 add nothing.
            switch( tier )
            {
               case 1:
                AddCharacterWithCharacterList( characterTier1 );
                break;

               case 2:
                AddCharacterWithCharacterList( characterTier2 );
                break;

               case 3:
                AddCharacterWithCharacterList( characterTier3 );
                break;
            }
        }

        private void AddCharacterWithCharacterList( List<CharacterType> list )
        {
            CharacterType type = this.AvailCharacter( list );
            this.characterManager.AddCharacter( type, true );
        }

        /// <summary>
        /// Drops types already in the party, shuffles the rest by sorting on random keys, and takes
        /// the first. If every type in the tier is already present, it returns Fighter instead.
        /// </summary>
        private CharacterType AvailCharacter( List<CharacterType> list )
        {
            List<Box<CharacterType>> candidates = list.Select( n => {
            return new Box<CharacterType>( n );
            } ).Where( n => {
                return !this.characterManager.characterList.Exists( k => k.characterType == n.Value );
            }).OrderBy( n => { return UnityEngine.Random.value;} ).ToList();


            if( candidates.Count == 0 )
                return CharacterType.Fighter;

            return candidates.First().Value;
        }

    #endregion
}
