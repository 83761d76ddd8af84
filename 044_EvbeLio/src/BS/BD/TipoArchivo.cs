/*
 * Selection list over tipoarchivo_tbs, keyed by CodTipo and showing Nombre.
 */
namespace EvbeLio.BS.BD
{
    using EVROLIN.HG.BD;
    public class TipoArchivo : LsSel
    {
        public TipoArchivo(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "tipoarchivo_tbs", "CodTipo", "Nombre", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
