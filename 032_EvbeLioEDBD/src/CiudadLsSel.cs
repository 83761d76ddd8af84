/*
 * Configures an LsSel list over Ciudad_TH with the CodCiudad and Ciudad columns, then copies the
 * caller's AgregarItemTodo flag onto the base.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
    public class CiudadLsSel : LsSel
    {
        public CiudadLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD,
                   "Ciudad_TH",
                   "CodCiudad",
                   "Ciudad",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
} 
