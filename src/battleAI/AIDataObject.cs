/*
 * Abstract base with no members for the data object that every AI node receives.
 */
namespace battleAI
{
    public abstract class AIDataObject
    {
        protected AIDataObject()
        {
        }
    }
   
}
