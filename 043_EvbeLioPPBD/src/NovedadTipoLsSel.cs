/*
 * Defines a list-selection source for novelty types. It can read the single VinculacionNovedad_TPP
 * table, or read a two-table source whose values and labels are built in SQL and filtered by a
 * caller-supplied condition.
 */
using EvbeLio.PP.Modelo;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class NovedadTipoLsSel:LsSel
    {
        public NovedadTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "VinculacionNovedad_TPP", "CodVinculacionNovedad", "VinculacionNovedad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

        /// <summary>
        /// Each row's key is the novelty code and detail number joined as text with no separator,
        /// so 5 and 2 give "52". Its label is the novelty name, " - ", and FechaIni in dd/mm/yyyy
        /// format.
        /// </summary>
        public NovedadTipoLsSel(Motor MotorBD, bool AgregarItemTodo, string Condicion)
            : base(MotorBD,
            "VINCULACIONNOVEDAD_TPP VN, VINCULACIONDET_TPP VD",
            MotorBD.Sql.ConvChar("VD.CodVinculacionNovedad") + MotorBD.Sql.Concat() + MotorBD.Sql.ConvChar("VD.VinculacionDet"),
            "VN.VinculacionNovedad " + MotorBD.Sql.Concat() + "' - '" + MotorBD.Sql.Concat() + MotorBD.Sql.ConvChar("VD.FechaIni,'dd/mm/yyyy'"),
            false)
        {           
            this.AgregarItemTodo = AgregarItemTodo;
            this.Condicion = Condicion;
        }
    }
}
