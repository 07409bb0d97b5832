// Stand-in for the game's servers: one question a user sent through the feedback form, and its answer.
using System;

namespace Server
{
    public sealed class Feedback
    {
        public int RequestId;
        public DateTime Time;
        public string Tel;
        public string Type;                     //1 pay, 2 coins, 3 game, 4 other (0 none picked)
        public string Text;
        public string Answer;                   //the operator's answer; null until given
        public DateTime AnswerTime;
    }
}
