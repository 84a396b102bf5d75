/*
 * Kinds of tutorial page: a content page or three action-page variants.
 */
namespace Talvetix.IPS.Core
{
    public enum TutorialContentType
    {
        ContentPage,
        ActionPageIntroduction,
        ActionPageSummary,
        ActionPageAllText
    }
}
