namespace EvbeLio.CL.BD
{
    using EVROLIN.HG.BD;

    /// <summary>
    /// Lists Vinculacion_VIPP rows; only the "all" entry can be requested.
    /// </summary>
    public class VinculacionLsSel : LsSel
    {
        public VinculacionLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Vinculacion_VIPP", "NumVinculacion", "Vinculacion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
