/*
 * Binds LsSel to FondoTipo_TPP through the overload that also takes a fixed predicate limiting
 * rows to three CODFONDOTIPO values.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class FondoTipoSSTLsSel: LsSel
    {
        public FondoTipoSSTLsSel(Motor MotorBD, bool AgregarItemTodo): base(MotorBD,"FondoTipo_TPP", "CodFondoTipo","FondoTipo","CODFONDOTIPO IN (1,12,35)","FondoTipo",AgregarItemTodo ) 
        {
            this.AgregarItemTodo = AgregarItemTodo; 
        }
    }
}
