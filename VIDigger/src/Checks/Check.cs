/*
 * Defines the two-step contract every check follows: PerformCheck gathers data, then
 * ProcessResults turns it into a DocPackage. A base class holds the check's success flag and its
 * names.
 */
namespace VIDigger.Checks
{
    public interface ICheck //- interface defines parent with common methods w/o implementation
    {
        void PerformCheck();
        DocPackage ProcessResults();

    }

    //Base class for all checks providing common methods
    public class Check: ICheck
    {
        protected bool _checkSuccess = false;
        protected string _checkName = "";
        protected string _checkDisplayName = "";

        public bool Success { get { return _checkSuccess; } protected set { _checkSuccess = value; } }
        public string Name { get { return _checkName; } set { _checkName = value;} }
        public string DisplayName { get { return _checkDisplayName; } set { _checkDisplayName = value; } }

        public Check()
        {
            
        }

        /// <summary>
        /// Reached only when a subclass does not override it. Both base methods just log, and
        /// ProcessResults hands back null instead of a package.
        /// </summary>
        public virtual void PerformCheck()
        {
            ViLog.Instance.Log("Check base class called???");
        }

        public virtual DocPackage ProcessResults()
        {
            ViLog.Instance.Log("Check base class called???");
            return null;
        }
    }
   
}
