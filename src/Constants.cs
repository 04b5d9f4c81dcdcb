/// <summary>
/// Holds compile-time values shared across the game: scene tag strings, match timing and rating
/// tuning, relationship and news thresholds, string keys and ids, default player values, economy
/// fractions, analytics labels and activity names, plus a few small enums. Nothing here runs or
/// holds state. C# inlines const values into every assembly that reads them at compile time, so a
/// changed value only reaches callers once they are rebuilt. Values mix three scales: some
/// thresholds are 0 to 100 integers, some are 0 to 1 fractions, and some are percentages written as
/// whole numbers. Check which scale a constant uses before comparing it with another.
/// </summary>
public static class Constants 
{
	public const int TEST_CONST_INT = 1;

	#region FastBuilder

	/// <summary>
	/// Unity appends this suffix to the name of each object created with Instantiate, so comparing
	/// against it or stripping it recovers the source name.
	/// </summary>
	public const string CLONE_GO = "(Clone)";

    #endregion FastBuilder

	/// <summary>
	/// A win is worth three draws and a loss adds nothing; e.g. 2 wins, 1 draw and 1 loss give 3 +
	/// 3 + 1 + 0 = 7.
	/// </summary>
	public const int MATCH_WON_POINTS = 3;
	public const int MATCH_LOST_POINTS = 0;
	public const int MATCH_DRAWN_POINTS = 1;

    /// <summary>
    /// Each value must match a tag defined in the Unity project, since Unity throws when a lookup
    /// such as FindWithTag names an undefined tag; "MainCamera" is Unity's built-in camera tag.
    /// </summary>
    public static class GameObjectTag
    {
        public const string PLAYER_CONTAINER_PANEL = "PlayerContainerPanel";
        public const string MAIN_CAMERA = "MainCamera";
        public const string ACTIVITY_BALL = "ActivityBall";
        public const string NET = "Net";
        /// <summary>
        /// The stored text "PassComp" is shorter than the constant's name, so search for uses by
        /// the constant rather than by the string.
        /// </summary>
        public const string PASS_COMPLETE = "PassComp";
        public const string DRIBBLE_TARGET = "DribbleTarget";
        public const string CONE = "Cone";
        public const string BOUND = "Bound";
        public const string TEAM_MATE = "TeamMate";
        public const string PLAYER = "Player";
        public const string OPPONENT = "Opponent";
        public const string OFFSIDE = "Offside";
        public const string GOALIE = "Goalie";
        public const string NET_COLLIDER = "NetCollider";
        public const string STADIUM_WALLS = "StadiumWalls";

    }

    public static class Simulation
    {
		public const int SHOW_SIMULATION_TUTORIAL_AFTER_WEEKS = 2;
		/// <summary>
		/// 76 is exactly twice TEAM_MATCHES_PER_LEAGUE (38).
		/// </summary>
		public const int MATCH_DAYS_PER_LEAGUE = 76;
		public const int TEAM_MATCHES_PER_LEAGUE = 38;
		/// <summary>
		/// This is on the 0 to 10 scale set by MaxThreshold.Match.MATCH_RATING, and equals
		/// NewsItem's POOR_PERFORMANCE_MATCH_RATING of 4.0.
		/// </summary>
		public const float AVG_PLAYER_MATCH_RATING_SEASON_THRESHOLD_FOR_OFFERS = 4.0f;

        public const int MATCHES_PER_DAY = 5;

		public const int MATCH_SUB_TIME = 55;

		public const int CHECK_FOR_MATCH_FORM_AFTER_CHANCES = 4;
		public const float POOR_FORM_THRESHOLD = 0.15f;

		public const float MATCH_RATING_PER_GOAL = 1.5f;
		public const float MATCH_RATING_PER_GOOD_PASS = 1.0f;
		public const float MATCH_RATING_PER_WEAK_PASS = 0.8f;
		public const float MATCH_RATING_PER_ASSIST = 1.2f;

		/// <summary>
		/// This is a fraction, not a whole percentage: 0.95 means 95%.
		/// PERCENTAGE_CHANGE_IN_TEAM_POINTS below writes 25% as 25.0 instead.
		/// </summary>
		public const float MAX_MATCH_RATING_ACHIEVED_AT_PERCENTAGE = 0.95f;
		public const int MATCH_ACTIVITY_REPLAY_PRICE = 2;

		public const float BALL_SLEEP_THRESHOLD = 36.0f;
		/// <summary>
		/// The stop value 0.4 lies below the slow-down value 1.0, so a decelerating ball crosses
		/// the slow-down value first.
		/// </summary>
		public const float BALL_STOP_THRESHOLD_VELOCITY = 0.4f;
		public const float BALL_SLOW_DOWN_THRESHOLD_VELOCITY = 1.0f;
		public const int MATCH_RETRY_PRICE = 3;

		public const float MAX_INACCURACY_ANGLE = 5.0f;

		/// <summary>
		/// This is written as a whole-number percent, so it needs dividing by 100 before use as a
		/// factor: 25.0 / 100 = 0.25.
		/// </summary>
		public const float PERCENTAGE_CHANGE_IN_TEAM_POINTS = 25.0f;

		/// <summary>
		/// The three simulation energy losses rise 35, 55, 75 with work rate. From
		/// MaxThreshold.Player.ENERGY 100, the high-rate loss leaves 25, which is exactly
		/// MatchStartChecks.ENERGY_ZERO_THRESHOLD.
		/// </summary>
		public const int ENERGY_LOST_WITH_LOW_WORK_RATE_SIMULATION = 35;

		public const int ENERGY_LOST_WITH_MEDIUM_WORK_RATE_SIMULATION = 55;
		public const int ENERGY_LOST_WITH_HIGH_WORK_RATE_SIMULATION = 75;

		/// <summary>
		/// Being above 100, this percentage exceeds the fee itself: with
		/// Defaults.Contract.MATCH_FEE 150 it gives 150 × 110 / 100 = 165.
		/// </summary>
		public const int PERCENTAGE_MATCH_FEE_SPENT_ON_SIMULATION = 110;

        public static class Cup
        {
            /// <summary>
            /// 64 is a power of two, so it halves evenly six times: 64, 32, 16, 8, 4, 2, 1.
            /// </summary>
            public const int CUP_TEAMS = 64;
            public const int CUP_MATCH_INTERVAL = 3;
			public const int FINAL_CUP_MATCH = 3;
        }

        public static class EnergySpent
        {
            /// <summary>
            /// The three levels rise by 10 each (50, 60, 70), and all stay below the 100 energy
            /// maximum in MaxThreshold.Player.
            /// </summary>
            public const int LOW = 50;
            public const int MEDIUM = 60;
            public const int HIGH = 70;
        }
        public static class MatchVariables
        {
            /// <summary>
            /// The four marks ascend 45, 92, 115, 122, so the regular FULL_TIME sits above 90 and
            /// both extra-time marks follow it.
            /// </summary>
            public const int HALF_TIME = 45;
            public const int FULL_TIME = 92;

			public const int ET_HALF_TIME = 115;
			public const int ET_FULL_TIME = 122;

            /// <summary>
            /// The three tutorial marks straddle HALF_TIME 45, with the third (60) after it.
            /// </summary>
            public const int TUTORIAL_TIME_1 = 10;
            public const int TUTORIAL_TIME_2 = 30;
            public const int TUTORIAL_TIME_3 = 60;

            // if touch ball is called within these times, ball should go in a region directly forward of the player
            public const int TIME_CHECK_CHANCE_1 = 25;
            /// <summary>
            /// All four chance marks, up to 85, fall before FULL_TIME 92.
            /// </summary>
            public const int TIME_CHECK_CHANCE_2 = 50;
            public const int TIME_CHECK_CHANCE_3 = 75;
            public const int TIME_CHECK_CHANCE_4 = 85;

			/// <summary>
			/// The three keys share one prefix and differ only in the last segment; a renamed key
			/// no longer finds a value saved under the old string.
			/// </summary>
			public const string LAST_SELECTED_GAME_SPEED = "NorvoRo:Match:GameSpeed";
			public const string LAST_SELECTED_PLAYING_POSITION = "NorvoRo:Match:PlayingRole";
			public const string LAST_SELECTED_WORK_RATE = "NorvoRo:Match:WorkRate";

        }

        public static class MatchActivities
        {
            /// <summary>
            /// Ids run 1 to 7 with no 0, so an int left at its default matches none of them.
            /// </summary>
            public const int TOTAL = 1;
            public const int GOALS = 2;
            public const int PASSES = 3;
            public const int ASSISTS = 4;
            public const int GOOD_PASSES = 5;
            public const int WEAK_PASSES = 6;
            public const int TOTAL_ATT = 7;

        }

        public static class MatchStartChecks
        {

			public const int RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_EARLY = 10;
			public const int RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_LATER = 16;
			public const int FANS_RELATIONSHIP_HAPPINESS_MATCH_COUNT_THRESHOLD_LATER = 30;
			public const int HAPPINESS_MATCH_COUNT_THRESHOLD = 50;
			public const int GF_MATCH_COUNT_THRESHOLD = 40;
			/// <summary>
			/// The manager thresholds fall from 70 (EARLY) to 50 (LATER) to 30 for the plain
			/// MANAGER_HAPPINESS_THRESHOLD.
			/// </summary>
			public const int MANAGER_HAPPINESS_THRESHOLD_EARLY = 70;
			public const int MANAGER_HAPPINESS_THRESHOLD_LATER = 50;
            public const int MANAGER_HAPPINESS_THRESHOLD = 30;
            /// <summary>
            /// 50 sits above ENERGY_ZERO_THRESHOLD 25, so any energy below 25 is also below 50. In
            /// an if/else chain using less-than, test 25 first or the zero case is never reached.
            /// </summary>
            public const int ENERGY_LOW_THRESHOLD = 50;
            public const int ENERGY_ZERO_THRESHOLD = 25;
			public const int MATCH_RATING_THRESHOLD = 3;
			public const int N_LAST_MATCHES = 10;

			public const string MATCH_FIT				= "MATCH FIT";
			public const string SUBSTITUTE 				= "SUBSTITUTE";
			public const string NOT_SELECTED 			= "NOT SELECTED";
			public const string MANAGER_UNHAPPY 		= "MANAGER UNHAPPY";
			public const string LOW_ENERGY 				= "LOW ENERGY";
			public const string POOR_FORM 				= "POOR FORM";
			/// <summary>
			/// Unlike the other labels here, this one's text "NO ENERGY" does not repeat its
			/// constant's name.
			/// </summary>
			public const string ZERO_ENERGY 			= "NO ENERGY";

			/// <summary>
			/// This equals MaxThreshold.Match.MATCH_RATING and Defaults.Player.MAX_MATCH_RATING
			/// (both 10), but is held as a float.
			/// </summary>
			public const float MAX_MATCH_RATING = 10.0f;

			//match star rating factors
			//for max star rating 24
			//cut off match ratig is 3.5, so for max, match rating is 10;
			//((10-3.5) * 0.0125 + 1)/10 x 6 x 4 = 24;
			public const float STAR_RATING_CUT_OFF_MATCH_RATING = 3.5f;
			public const float STAR_RATING_PER_MATCH_RATING = 0.0125f;

			//for max match rating 10, star rating  = 24
			//((10 - 2.5)x0.14 + (2.5 - 1.5) x 0.07 + (1.5-1)x0.02 + 1)x 0.1 x 4 x 6 = 24
			public const float STAR_RATING_PER_MATCH_RATING_LVL_1 = 0.14f;
			public const float STAR_RATING_CUT_OFF_MATCH_RATING_LVL_1 = 2.5f;

			public const float STAR_RATING_PER_MATCH_RATING_LVL_2 = 0.07f;
			public const float STAR_RATING_PER_MATCH_RATING_LVL_3 = 0.02f;

			public const int TEAM_SCORE_RANGE_UP = 750;
			public const int TEAM_SCORE_RANGE_DOWN = 100;



        }
    }

    public static class Country
    {
		public const string ENGLAND = "ENGLAND";
    }

    public static class NewsItem
    {
		// Don't show the same news item (category + activitytype)
        // if delay between same type of news in less than
		// "delayForReplayedSameNewsInWeeks"
        //
		// If delay is 5, then the same news won't be shown
        // for 5 weeks.
        public const int DELAY_BETWEEN_SAME_NEWS = 5;  //in weeks

        // News should be shown a certain amount of time after these matches.
        public static class MatchEndThresholds
        {
          
            /// <summary>
            /// On the 0 to 10 scale, ratings strictly between 4.0 and 9.0 cross neither threshold;
            /// the match counts also differ, 5 for great and 10 for poor.
            /// </summary>
            public const float GREAT_PERFORMANCE_MATCH_RATING = 9.0f;
            public const float POOR_PERFORMANCE_MATCH_RATING = 4.0f;
            public const int POOR_PERFORMANCE_MATCH_COUNT = 10;
            public const int GREAT_PERFORMANCE_MATCH_COUNT = 5;
        }

        public const int SHOW_NEWS_FIRST_TIME_AFTER_MATCHES = 5; //in matches

        public static class Thresholds
        {
            /// <summary>
            /// Fans, team and girlfriend thresholds repeat the same 60, 50, 30 ladder, and
            /// PLAYER_HAPPINESS_THRESHOLD_LAST matches its last step, 30.
            /// </summary>
            public const int FAN_HAPPINESS_THRESHOLD_EARLY = 60;
			public const int FAN_HAPPINESS_THRESHOLD_LATER = 50;
			public const int FAN_HAPPINESS_THRESHOLD_LAST = 30;

			public const int TEAM_HAPPINESS_THRESHOLD_EARLY = 60;
            public const int TEAM_HAPPINESS_THRESHOLD_LATER = 50;
			public const int TEAM_HAPPINESS_THRESHOLD_LAST = 30;

			public const int GF_HAPPINESS_THRESHOLD_EARLY = 60;
			public const int GF_HAPPINESS_THRESHOLD_LATER = 50;
			public const int GF_HAPPINESS_THRESHOLD_LAST = 30;

            public const int PLAYER_HAPPINESS_THRESHOLD_LAST = 30;
            /// <summary>
            /// This is 120 out of MaxThreshold.Player.LIFESTYLE_RATING 296, about 41% of the
            /// maximum.
            /// </summary>
            public const int LIFESTYLE_LOW_THRESHOLD = 120;
            public const int ENERGY_LOW_FOR_HIGH_WORK_RATE_MATCH = 50;
        }
    }

    public static class MaxThreshold
    {
        public static class Player
        {
            public const int ENERGY = 100;
            public const float STAR_RATING = 24.0f; //star rating scale is 6, for all 4 activities
            /// <summary>
            /// The lifestyle ceiling is 296, while every other integer ceiling in this class is
            /// 100.
            /// </summary>
            public const int LIFESTYLE_RATING = 296;
            public const int SKILL_RATING = 100;
            public const int HAPPINESS = 100;

            public const int RELATIONSHIP = 100;

            public const int MANAGER_RELATIONSHIP = 100;
            public const int TEAM_RELATIONSHIP = 100;
            public const int FANS_RELATIONSHIP = 100;
            public const int GIRLFRIEND_RELATIONSHIP = 100;
            public const int SPONSORS_RELATIONSHIP = 100;

            public const int POWER_SKILL = 100;
            public const int PASSING_SKILL = 100;
            public const int DRIBBLING_SKILL = 100;
            public const int DEFENDING_SKILL = 100;
            public const int HEADING_SKILL = 100;
        }

        public static class Match
        {
            public const int MATCH_RATING = 10;
        }

		public static class ShoppingItem
		{
			/// <summary>
			/// This equals Defaults.ShoppingItem.ITEM_HEALTH 4, so the default starts at this
			/// maximum.
			/// </summary>
			public const int ITEM_HEALTH = 4;
		}
        

    }
 

    /// <summary>
    /// Values are explicit and start at 1, so default(VerticalPosition) is 0, which names no
    /// member. Here T holds the highest value 3, while HorizontalPosition gives its 3 to R; both
    /// enums have a C of 2.
    /// </summary>
    public enum VerticalPosition 
    {
        T = 3,
        C = 2,
        B = 1
    }

    public enum HorizontalPosition 
    {
        L = 1,
        C = 2,
        R = 3
    }

    /// <summary>
    /// Ids start at 1, so an unassigned int (0) names no fitness state.
    /// </summary>
    public static class PlayerFitness
    {
        public const int PLAYING = 1;
        public const int ENERGY_LOW = 2;
        public const int ENERGY_ZERO = 3;
        public const int MANAGER_UNHAPPY = 4;
        public const int POOR_FORM = 5;
    }

    public enum StatusKeys
    {
        /// <summary>
        /// none = 0 is what an unassigned StatusKeys field holds, so it serves as the absence of a
        /// key.
        /// </summary>
        none = 0,
        starRating = 1,
        skillRating = 2,
        energy = 3,
        managerRelationship = 4,
        fanRelationship = 5,
        teamRelationship = 6,
        gfRelationship = 7,
        sponsorRelationship = 8,

        powerSkillRating = 9,
        passingSkillRating = 10,
        dribblingSkillRating = 11,
        defendingSkillRating = 12,

        lifestyleRating = 13,
        happinessRating = 14
    }



    /// <summary>
    /// With no explicit values, FROM_LEFT is 0 (the default) and FROM_RIGHT is 1.
    /// </summary>
    public enum BallDirection
    {
        FROM_LEFT,
        FROM_RIGHT
    }

    public static class Relationships
    {
		/// <summary>
		/// These are 0 to 1 fractions, unlike the 0 to 100 relationship values in
		/// MaxThreshold.Player; e.g. 30 out of 100 is 0.3, exactly RED_THRESHOLD.
		/// </summary>
		public const float RED_THRESHOLD = 0.3f;
		public const float YELLOW_THRESHOLD = 0.65f;
		public const int RELATIONSHIP_ACTIVITY_PER_MATCH = 2;
		public const int IMPROVEMENT_AFTER_ACTIVITY = 5;

		/// <summary>
		/// With Defaults.GameTime.GAME_TIME_YEAR_EQUALS_WEEKS 40, 30 weeks is three quarters of a
		/// year.
		/// </summary>
		public const int ASK_FOR_GF_AGAIN_AFTER_WEEKS = 30;
		public const int SHOW_DILEMMA_ACTIVITY_AGAIN_AFTER_WEEKS = 4;

        /// <summary>
        /// Requiring 80 but losing only below 70 leaves a band: a lifestyle of 75 is too low to
        /// gain a girlfriend yet high enough to keep one.
        /// </summary>
        public const int LIFESTYLE_REQUIRED_FOR_GF = 80;
        public const int LOSE_GF_BELOW_LIFESTYLE = 70;
        public const int NEW_GF_RELATIONSHIP_VALUE = 80;

        public const int DILEMMA_RELATIONSHIP_VALUE_THRESHOLD = 25;
        public const int DILEMMA_RELATIONSHIP_MATCH_COUNT_THRESHOLD = 10;

        public const int ACTIVITY_RELATIONSHIP_VALUE_THRESHOLD = 25;
        public const int ACTIVITY_RELATIONSHIP_MATCH_COUNT_THRESHOLD = 4;
        public static class Sponsor
        {
            /// <summary>
            /// This is the same 80 as LIFESTYLE_REQUIRED_FOR_GF.
            /// </summary>
            public const int SPONSOR_LIFESTYLE_THRESHOLD = 80;
            public const int SPONSOR_RELATION_VALUE = 20;
            public const int SPONSOR_STAR_RATING_THRESHOLD = 2;

            public const int MAX_NUMBER_OF_SPONSORS = 5;
            public const int COINS_EARNED_PER_SPONSOR = 2;
            public const int MATCHES_BEFORE_NEXT_SPONSOR_UPDATE = 10;
        }
    }



    public enum PlayerActivityIdentifier
    {
		/// <summary>
		/// Values run 0 to 7: three each for manager and fans, then two timing entries. Adding new
		/// members at the end leaves the existing numbers unchanged.
		/// </summary>
		managerActivityLastPlayedInWeeks = 0,
        managerActivityPlayedTimes = 1,
		managerActivitySucceededTimes = 2,

		fansActivityLastPlayedInWeeks = 3,
		fansActivityPlayedTimes = 4,
		fansActivitySucceededTimes = 5,

		lastAskedForGfInWeeks = 6, //last dilemma was shown or last gf was lost
		lastDilemmaActivityShownTime = 7
    }

    public static class DB
    {
		public static class GameTime
		{   
            public const string GAME_TIME = "GAME_TIME";
        }

		public static class StoreItems
		{
			public static class Properties
			{
				public static class Agent
				{
					/// <summary>
					/// Agent, Shoes and Trainer all use the same "duration" string, so the key
					/// alone does not say which item type it belongs to.
					/// </summary>
					public const string DURATION = "duration";
					public const string MATCH = "match";
					public const string GOAL = "goal";
					public const string ASSIST = "assist";
					public const string SIGNING = "signing";
				}

				public static class Coins
				{
					/// <summary>
					/// "coins" and "premiumcoins" spell the same words as ItemCategories.coins and
					/// ItemCategories.premiumcoins.
					/// </summary>
					public const string COINS = "coins";
				}

				public static class PremiumCoins
				{
					public const string PREMIUM_COINS = "premiumcoins";
				}	

				public static class Shoes
				{
					public const string DURATION = "duration";
					/// <summary>
					/// power, swing and speed spell ShoeProperty's member names, and Trainer's
					/// three strings spell TrainerProperty's, so each member's ToString() yields
					/// its string here.
					/// </summary>
					public const string POWER = "power";
					public const string SWING = "swing";
					public const string SPEED = "speed";
				}

				public static class Trainer
				{
					public const string DURATION = "duration";
					public const string TRAINING = "training";
					public const string MATCH = "match";
				}
			}
		}

		public static class Skills
		{
			/// <summary>
			/// Skill ids 1 to 5 overlap in value with DB.Relationships ids 1 to 5, so an id alone
			/// does not say which set it comes from.
			/// </summary>
			public const int POWER_SKILL_ID = 1;
			public const int PASSING_SKILL_ID = 2;
			public const int DRIBBLING_SKILL_ID = 3;
			public const int DEFENDING_SKILL_ID = 4;
			public const int HEADING_SKILL_ID = 5;
		}

		public static class ShoppingItem
        {
            public static class Category
            {
                public const string PROPERTY = "property";
                public const string ITEM = "item";
                public const string VEHICLE = "vehicle";
            }
        }


        public static class Relationships
        {
            public const int MANAGER_RELATIONSHIP_ID = 1;
            public const int TEAM_RELATIONSHIP_ID = 2;
            public const int FANS_RELATIONSHIP_ID = 3;
            public const int GIRLFRIEND_RELATIONSHIP_ID = 4;
            public const int SPONSORS_RELATIONSHIP_ID = 5;
        }

        /// <summary>
        /// Being a float divisor, it keeps the fraction: 250 / 100.0f = 2.5, where int division 250
        /// / 100 would give 2.
        /// </summary>
        public const float STAR_RATING_DIVIDING_FACTOR = 100.0f;
    }

    public static class Defaults
	{
		public static class Player
		{
			public const int AGE = 16;

			public const int ENERGY = 100;
			public const int STAR_RATING = 1;

			public const int GOLD_COINS = 10;
			public const int SILVER_COINS = 150;

			public const int LIFESTYLE_RATING = 1;
			public const int SKILL_RATING = 1;
			public const int HAPPINESS = 50;

			public const int MANAGER_RELATIONSHIP = 60;
			public const int TEAM_RELATIONSHIP = 60;
			public const int FANS_RELATIONSHIP = 50;
			/// <summary>
			/// -1 lies outside the 0 to 100 range of MaxThreshold.Player's relationships, so code
			/// reading these defaults must allow a negative value.
			/// </summary>
			public const int GIRLFRIEND_RELATIONSHIP = -1;
			public const int SPONSORS_RELATIONSHIP = -1;

			public const int POWER_SKILL = 0;
			public const int PASSING_SKILL = 0;
			public const int DRIBBLING_SKILL = 0;
			public const int DEFENDING_SKILL = 0;
            public const int HEADING_SKILL = 0;

            public const int GAME_TIME_WEEK = 1;
            public const int GAME_TIME_YEAR = 1;
            public const int MAX_MATCH_RATING = 10;
        }

		public static class ShoppingItem
		{
			public const int ITEM_HEALTH = 4;
        }

		public static class GameTime
		{
			/// <summary>
			/// E.g. week 85 is two full years (80 weeks) plus 5 weeks.
			/// </summary>
			public const int GAME_TIME_YEAR_EQUALS_WEEKS = 40;
			public const int FREE_REPLAY_WEEKS = 3;
		}

		public static class Match
		{
			public const float SIMULATION_COMMENTARY_DELAY = 0.4f;
			public const float SIMULATION_COMMENTARY_DELAY_SPEED_UP = 0.5f;
			public const float SIMULATION_COMMENTARY_DELAY_SLOW_DOWN = 1.75f;

			public const int MY_CHANCE_DICE_RANGE = 10;
			public const int MY_CHANCE_PROBABILITY = 4;

			public const int ASSIST_BONUS = 0;
			public const int WIN_BONUS = 0;
			public const int DURATION = 2;

		}

		public static class Contract
        {
			public const int MATCH_FEE = 150;
			public const int GOAL_BONUS = 2;
			public const int ASSIST_BONUS = 0;
			public const int WIN_BONUS = 0;
			public const int DURATION = 2;
        }

        public static class Skill
        {
            public const int SKILL_DEPRECATION_WEEKS = 10;
            public const int STARS_PER_SKILL_LEVEL = 3;
			public const int MAX_SKILL_TRAININGS_PER_MATCH = 2;
		}
    }

    public static class Economy
    {
        public static class Energy
        {
            // Buy Energy by consuming Gold Coins
            public const int COST_TO_REPLENISH_FULL_ENERGY = 2;

            // Cost to play activity ( Full Energy should be used to play activity )
            public const float PERCENTAGE_ENERGY_SPENT_INCREASE_PER_MATCH_PER_STAR_RATING = 0.02f;
        }

        public static class Relationship
        {
            // Cost to improve a relationship - Gold Coins
            public const int RELATIONSHIP_IMPROVED_AMOUNT = 15;
            public const int COST_TO_IMPROVE_RELATIONSHIP = 1;
            public const int ENERGY_SPENT_TO_IMPROVE_RELATIONSHIP = 15;
        }

        public static class MatchEarning
        {
            /// <summary>
            /// The increase grows by 0.025 per division number: 0.025, 0.05, 0.075, i.e. 2.5%, 5%
            /// and 7.5%.
            /// </summary>
            public const float MATCH_FEE_PERCENTAGE_INCREASE_DIV1 = 0.0250f;
            public const float MATCH_FEE_PERCENTAGE_INCREASE_DIV2 = 0.05f;
            public const float MATCH_FEE_PERCENTAGE_INCREASE_DIV3 = 0.075f;
            /// <summary>
            /// On Defaults.Contract.MATCH_FEE 150 these fractions give a goal bonus of 7.5, an
            /// assist bonus of 3, a sponsor bonus of 1.5 and a MOTM bonus of 7.5.
            /// </summary>
            public const float GOAL_BONUS_MATCH_FEE_PERCENTAGE = 0.05f;
            public const float ASSIST_BONUS_MATCH_FEE_PERCENTAGE = 0.02f;
            public const float SPONSORS_BONUS_MATCH_FEE_PERCENTAGE = 0.01f;
            public const float MOTM_BONUS_MATCH_FEE_PERCENTAGE = 0.05f;
        }

    }

    public static class Analytics
    {
        public const string CURRENCY_TYPE_GOLD = "GOLD";
        public const string CURRENCY_TYPE_BUX = "BUX";
        public const string currencyTypeGoldBundle = "GOLD_BUNDLE";

        public static class ItemType
        {
            public const string ACHIEVEMENT = "ACHIEVEMENT";
            public const string PURCHASE = "PURCHASE";
            public const string REPLAY = "REPLAY";
            public const string REWARD = "REWARD";
            public const string FREEBIE = "FREEBIE";
            public const string REPLENISH = "REPLENISH"; //energy and video ad replay
            public const string EARNING = "EARNING";
            public const string SHOPPING = "SHOPPING";
            /// <summary>
            /// Two values differ from their names: SHOPPING_REPAIRS holds "SHOPPINGREPAIRS" and
            /// SKILL_IMPROVEMENT holds "SKILL".
            /// </summary>
            public const string SHOPPING_REPAIRS = "SHOPPINGREPAIRS";
            public const string BRIBE = "BRIBE";
            public const string SKILL_IMPROVEMENT = "SKILL";
            public const string SIMULATION = "SIMULATION";
        }
    }

    public static class Contract
    {
		public const int NUMBER_OF_CONTRACTS_OFFERED = 2;
		public const int WEEKS_BEFORE_CONTRACTS_EXPIRE = 3;
        public static class ContractStatus
        {
            public const int CURRENT = 1;
            public const int PREVIOUS = 2;
            public const int OFFERED = 3;
            public const int NEGOTIATED = 4;
            /// <summary>
            /// DECLINED is 0, so an int status never assigned reads as DECLINED.
            /// </summary>
            public const int DECLINED = 0;
        }
    }

    public static class Deals
    {
        public const string DEAL_CALENDAR_FILENAME = "dealCalendar";
    }

	public static class Activity
	{
		public static class Action
		{
            /// <summary>
            /// Each Action string equals its constant name, and DRIBBLE and FAILURE repeat
            /// ActionType's strings, so those values compare equal across the two classes.
            /// </summary>
            public const string SHORT_PASS_SIMPLE       = "SHORT_PASS_SIMPLE";
            public const string SHORT_PASS_DIFFICULT    = "SHORT_PASS_DIFFICULT";
            public const string LONG_PASS_SIMPLE        = "LONG_PASS_SIMPLE";
            public const string LONG_PASS_DIFFICULT     = "LONG_PASS_DIFFICULT";
            public const string SHORT_GOAL_SIMPLE       = "SHORT_GOAL_SIMPLE";
            public const string SHORT_GOAL_DIFFICULT    = "SHORT_GOAL_DIFFICULT";
            public const string LONG_GOAL_SIMPLE        = "LONG_GOAL_SIMPLE";
            public const string LONG_GOAL_DIFFICULT     = "LONG_GOAL_DIFFICULT";
            public const string DRIBBLE                 = "DRIBBLE";
			public const string FAILURE 				= "FAILURE";
			public const string MATCH_WON				= "MATCH_WON";
			public const string MATCH_LOST				= "MATCH_LOST";
			public const string MATCH_DRAWN				= "MATCH_DRAWN";
		}

		public static class ActionType
		{
			public const string GOAL = "GOAL";
			public const string PASS = "PASS";
			public const string DRIBBLE	= "DRIBBLE";
			public const string ASSIST = "ASSIST";
			public const string FAILURE = "FAILURE";
			public const string OTHER = "OTHER";
		}

		public static class ActivityType
		{
			public const string ATTACK = "ATTACK";
			public const string DEFENCE = "DEFENCE";
            public const string OTHER = "OTHER";
            public const string FAILURE = "FAILURE";
		}

		public static class BallPowerDefaults
		{
			/// <summary>
			/// The kick range 4 to 12 contains the narrower tutorial range 6 to 8, while headers
			/// use a lower 3 to 7.
			/// </summary>
			public const float REGULAR_KICK_MAX = 12f;
			public const float REGULAR_KICK_MIN = 4f;

			public const float REGULAR_HEADER_MAX = 7f;
			public const float REGULAR_HEADER_MIN = 3f;

			public const float TUTORIAL_KICK_MAX = 8f;
			public const float TUTORIAL_KICK_MIN = 6f;

			/// <summary>
			/// E.g. power skill level 2 adds 2 × 3 = 6.
			/// </summary>
			public const float SKILL_FACTOR = 3f; //power skill increases ball power by (skill level * 3)
			public const float SHOES_FACTOR = 2f;
		}

		public static class MatchRating
		{
			public const string MATCH = "MATCH";
			public const string MANAGER = "MANAGER";
			public const string TEAM = "TEAM";
			public const string FANS = "FANS";
		}
	}

}
