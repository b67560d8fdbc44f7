/*
 * Row model for a search-as-you-type suggestion that holds its text, raw score and hit count, and
 * derives percentage and relevance values from them. The relevance values are computed against
 * TotalScore and TotalCount, which are set without change notification.
 */
using cyroRel.Forms.ViewModel;
using System;

namespace cyroRel.Forms.Controls.SearchResultSAYT
{
    public class ResultSAYTVisual : ViewModelBase
    {
        private float _score;
        private string _text;
        private int _count;
        public ResultSAYTVisual()
        {
            //TotalCount = total count of all documents for relative score calc (0; 100 %)
            //TotalScore = total score of sum of all returned documents (0; 100 %)
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        public float Score
        {
            get { return _score; }
            set { SetProperty(ref _score, value); }
        }

        public string ScorePercentText
        {
            // Scales by 10000 before rounding to two decimals, so a score of 0.0123 gives "123 %".
            get { return Math.Round(_score * 100 * 100, 2).ToString() + " %"; }
        }

        public int Count
        {
            get { return _count; }
            set { SetProperty(ref _count, value); }
        }

        private double _totalScore;
        public double TotalScore
        {
            get { return _totalScore; }
            // Setting this raises no property change, so bound ScoreRelevance or CountRelevance
            // values are not refreshed by it.
            set { _totalScore = value; }
        }

        private int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        public int ScoreRelevance
        {
            // Score share of the total as a whole number, for example Score 2 and TotalScore 8
            // give 25; the setter ignores values.
            get { return (int)Math.Round(Score / TotalScore * 100, 0); }
            set { }
        }

        public int CountRelevance
        {
            // The cast to double avoids integer division, so Count 3 and TotalCount 12 give 25
            // instead of 0.
            get { return (int)Math.Round(Count / (double)TotalCount * 100, 0); }
            set { }
        }
    }
}
