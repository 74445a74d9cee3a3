/*
 * Hands out group ids for new characters. The against-everyone creator counts up from 2, so each
 * call gives a fresh group. The squad and zombie creators cycle round-robin through a fixed list
 * of squad ids. They skip the local player's group when allies outnumber targets, so a new
 * character lands on another side. That skip reads Boot.NetGame, so their GetID needs a live net
 * game. GetID(currentID) returns the next value after a given position without changing any state.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    public interface IGroupIDCreator
    {
        int GetID();
        int GetID(int currentID);
        void Reset();
    }


    public class GroupIDCreatorAgainstEveryone : IGroupIDCreator
    {
        /// <summary>
        /// Starts at 1, so the first GetID after construction or Reset returns 2.
        /// </summary>
        private int lastID = 1;

        public int GetID()
        {
            return lastID = lastID + 1;
        }

        public void Reset()
        {
            lastID = 1;
        }

        /// <summary>
        /// Stateless: it returns currentID + 1, and the assignment changes only the parameter's
        /// local copy.
        /// </summary>
        public int GetID(int currentID)
        {
            return currentID = currentID + 1;
        }
    }

    public class GroupIDCreatorSquad : IGroupIDCreator
    {
        private int _lastID =0;
        
        /// <summary>
        /// Holds the squad ids 1 through squads, filled by Reset.
        /// </summary>
        private List<int> ids = new List<int>();

        private int squads = 2;
        
        public GroupIDCreatorSquad(int countSquads)
        {
            squads = countSquads;
            Reset();
        }

        /// <summary>
        /// _lastID starts at 0 and is incremented before use, so after a reset the first id comes
        /// from index 1. With two squads the ids alternate 2, 1, 2, and so on. The recursive call
        /// moves on to the next squad.
        /// </summary>
        public int GetID()
        {
            _lastID++;
            _lastID = CheckID(_lastID);
            int id = GetGroup(_lastID);

            // With only one squad there is no other side, so its group is returned.
            if (squads > 1 && Boot.NetGame.AlliesCount > Boot.NetGame.Targets && Boot.NetGame.SelfPlayer.Character.GroupID == id)
            {
                return GetID();
            }

            return id;
        }

        /// <summary>
        /// currentID is treated as an index into ids, not an id. With ids [1, 2], index 1 wraps to
        /// 0 and returns 1.
        /// </summary>
        public int GetID(int currentID)
        {
            currentID++;
            currentID = CheckID(currentID);
            int id = GetGroup(currentID);
            return id;
        }

        int GetGroup(int currentID)
        {
            int id = ids[currentID];
            return id;
        }

        int CheckID(int id)
        {
            if (id >= ids.Count)
                id = 0;
            
            return id;
        }

        /// <summary>
        /// Appends squad ids to the list without clearing it. The constructor calls it once.
        /// </summary>
        public void Reset()
        {
            _lastID = 0;

            int def_id = 1;
            int sq = squads;

            while (sq-- > 0)
            {
                ids.Add(def_id++);
            }
        }
    }
    
    public class GroupIDCreatorZombi : IGroupIDCreator
    {
        private int _lastID =0;
        
        private List<int> ids = new List<int>();

        private int squads = 2;
        
        public GroupIDCreatorZombi(int countSquads)
        {
            squads = countSquads;
            Reset();
        }

        /// <summary>
        /// Same round-robin as squad mode, but the local player's group is skipped only once allies
        /// plus one exceed targets, and only if the local character exists and there is another squad.
        /// </summary>
        public int GetID()
        {
            _lastID++;
            _lastID = CheckID(_lastID);
            int id = GetGroup(_lastID);

            if (squads > 1 && Boot.NetGame.AlliesCount + 1 > Boot.NetGame.Targets 
                && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null
                && Boot.NetGame.SelfPlayer.Character.GroupID == id)
            {
                return GetID();
            }

            return id;
        }

        int GetGroup(int currentID)
        {
            int id = ids[currentID];
            return id;
        }

        public int GetID(int currentID)
        {
            currentID++;
            currentID = CheckID(currentID);
            int id = GetGroup(currentID);
            return id;
        }

        int CheckID(int id)
        {
            if (id >= ids.Count)
                id = 0;
            
            return id;
        }

        public void Reset()
        {
            // Random.Range with int bounds excludes 2, so the starting index is 0 or 1. With two
            // squads, the first GetID therefore returns 1 or 0 at random.
            _lastID = UnityEngine.Random.Range(0,2);

            // Zombie ids start at 0, so with two squads the groups are 0 and 1, and only group 1
            // is odd.
            int def_id = 0;
            int sq = squads;

            while (sq-- > 0)
            {
                ids.Add(def_id++);
            }
        }
    }
}
