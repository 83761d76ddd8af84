/*
 * Selection list over Centrocostotipo_tpp using codcentrocostotipo and centrocostotipo; the
 * caller's AgregarItemTodo flag is copied to the base.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class EstructuraCentroCostoTipo : LsSel
    {
        public EstructuraCentroCostoTipo(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Centrocostotipo_tpp", "codcentrocostotipo", "centrocostotipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
