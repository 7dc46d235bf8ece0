/*
 * Runs MeshingHelper end to end from the command line. It takes a geometry path and a database
 * path, connects the helper to a new Workbench object, attaches the geometry and updates the model
 * whose id that returns. It then saves the database to the second path, printing each result, and
 * lists the calls in Mechanical's journal before terminating and closing the helper. Any exception
 * along the way is printed by its message only and gives exit code 1.
 */
using System;

using Ans.Meshing.RemoteLib;
using AnsysWB = Ansys.Common.Interop.AnsysWB;

namespace MeshingHelperExample
{
    /// <summary>
    /// Does the add-in's and the host's part: hands Workbench (the stand-in in stubs/) to MeshingHelper,
    /// attaches a geometry file, updates the model and saves Mechanical's database
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument count other than two prints usage and exits with 2, which keeps a bad
            // command line apart from a failed run, which returns 1.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: MeshingHelperExample <geometry file> <database file>");
                return 2;
            }

            var wb = new AnsysWB.WB();
            var meshingHelper = new MeshingHelper();
            try
            {
                meshingHelper.Initialize(wb, () => Console.WriteLine("Event handlers connected."));
                meshingHelper.InitializeApplicationEventHandlers();

                bool breakAssoc;
                int modelId = meshingHelper.AttachToGeometry("CAD", args[0], 1, true, null, out breakAssoc);
                Console.WriteLine("Model id: " + modelId);
                Console.WriteLine("Update: " + meshingHelper.UpdateModel(modelId));
                Console.WriteLine("Cell state: " + meshingHelper.GetCellState(0, 1));
                meshingHelper.SaveDSDB(args[1]);
                Console.WriteLine("Database open: " + meshingHelper.IsDSDBOpen(args[1]));
                Console.WriteLine("Licence: " + meshingHelper.MechanicalEditorHasLicense());

                Console.WriteLine("Mechanical's journal:");
                wb.Mechanical.Journal.ForEach(call => Console.WriteLine("  " + call));

                meshingHelper.Terminate();
                meshingHelper.Close();
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
