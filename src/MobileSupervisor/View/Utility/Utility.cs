using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MobileSupervisor.View.Utility
{
    /// <summary>
    /// Builds the survey answer XML sent with ChangeTrailerActivity:
    /// &lt;?xml version='1.0' ?&gt;&lt;QuestionAnswerHeader&gt;&lt;QuestionAnswer&gt;&lt;Catagory/&gt;&lt;Question/&gt;&lt;Answer/&gt;&lt;/QuestionAnswer&gt;...&lt;/QuestionAnswerHeader&gt;
    /// with one QuestionAnswer per answered question: Catagory = CategoryType, Question =
    /// QuestionId, Answer = AnswerValue.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Check-item answers first, then rate-item answers.
        /// </summary>
        public string CreateXMLFile(Dictionary<long, SurveyActionQuestions> check, Dictionary<long, SurveyActionQuestions> rate)
        {
            ArrayList QueAns = new ArrayList();
            AddAnswers(QueAns, check);
            AddAnswers(QueAns, rate);
            return GetXML(QueAns);
        }

        /// <summary>
        /// Check-item answers, rate-item answers, then the final-close answers.
        /// </summary>
        public string CreateXMLFileForHardClose(Dictionary<long, SurveyActionQuestions> check, Dictionary<long, SurveyActionQuestions> rate, Dictionary<long, SurveyActionQuestions> all)
        {
            ArrayList QueAns = new ArrayList();
            AddAnswers(QueAns, check);
            AddAnswers(QueAns, rate);
            AddAnswers(QueAns, all);
            return GetXML(QueAns);
        }

        private void AddAnswers(ArrayList QueAns, Dictionary<long, SurveyActionQuestions> answers)
        {
            if (answers == null)
            {
                return;
            }
            foreach (SurveyActionQuestions question in answers.Values)
            {
                QueAns.Add(new QuestionAnswer(question.CategoryType, question.QuestionId.ToString(), question.AnswerValue));
            }
        }

        /// <summary>
        /// Serialized with no namespaces or indentation; the short declaration is prepended by
        /// hand, as for the manifest answer XML.
        /// </summary>
        private string GetXML(ArrayList QueAns)
        {
            QuestionAnswerHeader hlrHeader = new QuestionAnswerHeader();
            hlrHeader.Items = QueAns.ToArray();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(QuestionAnswerHeader));
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false);
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(sw, settings))
                {
                    xmlSerializer.Serialize(xmlWriter, hlrHeader, namespaces);
                }
                return "<?xml version='1.0' ?>" + sw.ToString();
            }
        }
    }
}
