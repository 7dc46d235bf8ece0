namespace Ans.Meshing.RemoteItf
{
    /// <summary>
    /// The remote contract through which the meshing add-in reaches the Simulation
    /// </summary>
    public interface IMeshingHelper
    {
    }
}
