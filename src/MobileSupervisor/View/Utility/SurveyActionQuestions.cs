namespace MobileSupervisor.View.Utility
{
    /// <summary>
    /// One survey question, filled from the SurveyPresenter.getSurveyActionQuestions rows
    /// (SURVEYQUESTIONID, SURVEYQUESTIONLONGDESC, SURVEYQUESTIONTYPECODE, SURVEYCATEGORYCODE,
    /// SURVEYQUESTIONLONGCODE, IsRequired). AnswerValue is set by the survey controls.
    /// </summary>
    public class SurveyActionQuestions
    {
        public long QuestionId { get; set; }
        public string Question { get; set; }
        public string ControlType { get; set; }
        public string CategoryType { get; set; }
        public string QuestionCode { get; set; }
        public string IsRequired { get; set; }
        public string AnswerValue { get; set; }
    }
}
