/*
 * Carries one parameter in public writable fields and is marked serializable. ParamHelper fills
 * new instances through MeshingHelper.ConvertToCreateParameterArgs, and WB2ExportDBResult and
 * LegacyDSDBData hold lists of them.
 */
using System;

namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// A Simulation parameter as the add-in receives it
    /// </summary>
    [Serializable]
    public class CreateParameterArgs
    {
        public SimulationParameterAccess access;
        public int folderDSId;
        public string id;
        public string Name;
        public SimulationParameterType type;
        public string Unit;
        public string UnitSystemName;
        public object Value;
        public string QuantityName;
        public string Expression;
        public string ExpressionID;
    }
}
