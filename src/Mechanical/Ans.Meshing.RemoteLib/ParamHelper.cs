using Ans.Meshing.RemoteItf;
using DSAppObj = Ansys.Common.Interop.DSWBApplet;

namespace Ans.Meshing.RemoteLib
{
    /// <summary>
    /// Converts Mechanical's parameters for the add-in
    /// </summary>
    public static class ParamHelper
    {
        /// <summary>
        /// Converts a Mechanical parameter
        /// </summary>
        /// <param name="item">Mechanical's parameter</param>
        /// <returns>The parameter as the add-in receives it</returns>
        public static CreateParameterArgs GetCreateParamArgsFromInterface(DSAppObj.IAnsCreateParameterEventArgs item)
        {
            var createParamArgs = new CreateParameterArgs();
            MeshingHelper.ConvertToCreateParameterArgs(item, createParamArgs);
            return createParamArgs;
        }
    }
}
