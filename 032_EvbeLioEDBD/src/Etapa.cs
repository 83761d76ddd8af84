/*
 * Builds an LsSel list over Etapa_TED with columns CodEtapa and NombreEtapa, then copies
 * AgregarItemTodo from the caller.
 */
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class Etapa : LsSel
     {
         public Etapa(Motor MotorBD, bool AgregarItemTodo)
             : base(MotorBD, "Etapa_TED", "CodEtapa", "NombreEtapa", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
