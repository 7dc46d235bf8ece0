namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// Class ids of the Mechanical objects
    /// </summary>
    public enum DSCLSID : uint
    {
        DS_MODEL = 1,
        DS_CAD_PARAMETER_SET = 2
    }

    /// <summary>
    /// Property ids of the Mechanical objects
    /// </summary>
    public enum DSPROPID
    {
    }

    /// <summary>
    /// State of a Workbench cell
    /// </summary>
    public enum WB2CellState
    {
        csUnknown,
        csDirty,
        csRefresh,
        csUpdated
    }

    /// <summary>
    /// Outcome of a cell update
    /// </summary>
    public enum CellUpdateStatus
    {
        usSucceeded,
        usFailed
    }

    /// <summary>
    /// Whether a parameter is an input or an output
    /// </summary>
    public enum SimulationParameterAccess
    {
        Input,
        Output
    }

    /// <summary>
    /// Value type of a parameter
    /// </summary>
    public enum SimulationParameterType
    {
        Real,
        Integer,
        Text
    }
}
