/*
 * Holds one row of sailor level data parsed from JSON. Init reads level, star, military, business,
 * exp and trainMaxCount as ints, and each getter returns its field unchanged.
 */
using UnityEngine;
using MiniJson;

public class SailorLevelInfo
{
        private int level_;
        private int star_;
        private int military_;
        private int business_;
        private int exp_;
        private int trainMaxCount_;
        
        public void Init( MiniJson.JsonValue jsonData )
        {
                // Every field is read with GetInt, and Init must run before the getters, which
                // otherwise return 0.
                level_ = jsonData.Get( "level" ).GetInt();
                star_ = jsonData.Get( "star" ).GetInt();
                military_ = jsonData.Get( "military" ).GetInt();
                business_ = jsonData.Get( "business" ).GetInt();
                exp_ = jsonData.Get( "exp" ).GetInt();
                trainMaxCount_ = jsonData.Get( "trainMaxCount" ).GetInt();
        }
        
        public int GetLevel()
        {
                return level_;
        }
        
        public int GetStar()
        {
                return star_;
        }
        
        public int GetMilitary()
        {
                return military_;
        }
        
        public int GetBusiness()
        {
                return business_;
        }
        
        public int GetExp()
        {
                return exp_;
        }
        
        public int GetTrainMaxCount()
        {
                return trainMaxCount_;
        }
}
