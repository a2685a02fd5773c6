// Stand-in for the user survey service: no survey is fetched or shown; it counts the requests.
namespace SolleRen.Survey.BusinessLogic
{
    public static class SurveyHelper
    {
        public static int Requests { get; private set; }

        public static void InitializeSurvey()
        {
            Requests++;
        }
    }
}
