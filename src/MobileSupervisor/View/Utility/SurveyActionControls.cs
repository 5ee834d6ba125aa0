using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileSupervisor.View.Utility
{
    /// <summary>
    /// The answer options of one control type and category, filled from the
    /// SurveyPresenter.getSurveyActionControls rows. ControlValues holds ANSWERTEXT1..5 joined
    /// with ",".
    /// </summary>
    public class SurveyActionControls
    {
        public string ControlType { get; set; }
        public string ControlValues { get; set; }
        public string CategoryType { get; set; }

        /// <summary>
        /// ControlValues split on ',' without the blank entries.
        /// </summary>
        public List<string> ResultValues
        {
            get
            {
                if (ControlValues == null)
                {
                    return new List<string>();
                }
                return ControlValues.Split(',').Where(value => !string.IsNullOrWhiteSpace(value)).ToList();
            }
        }
    }
}
