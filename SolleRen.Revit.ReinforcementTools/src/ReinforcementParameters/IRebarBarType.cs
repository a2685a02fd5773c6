/*
 * Declares a contract for objects exposing an owner, a bar type held as a display model, and a
 * reset flag, all readable and settable.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;


namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters
{
    public interface IRebarBarType
    {
        OwnerProperty Owner
        {
            get;
            set;
        }

        DisplayModel RebarBarType
        {
            get;
            set;
        }

        bool IsRebarReset
        {
            get;
            set;
        }    

    }
}
