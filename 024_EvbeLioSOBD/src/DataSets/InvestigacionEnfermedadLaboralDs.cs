using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de InvestigacionEnfermedadLaboralBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InvestigacionEnfermedadLaboralDs : DataSet
    {
        public InvestigacionEnfermedadLaboralDs()
        {
            DataSetName = "InvestigacionEnfermedadLaboralDs";
            Tables.Add("INVENFERMEDADLABDIAG_TSS");
            Tables.Add("INVMONITOREOREALIZADO_TSS");
            Tables.Add("CONDICIONESSALUDRECO_TSS");
            Tables.Add("INVENFERMEDADLABORALPEL_TSS");
            Tables.Add("VINCULACIONDET_VIPP");
            Tables.Add("INVENFERMEDADLABORALANTPRE_TSS");
            Tables.Add("INVENFERMEDADLABORALANTRAM_TSS");
            Tables.Add("INVENFERMEDADLABORALPORQUE_TSS");
            Tables.Add("INVENFERMEDADLABORALMEDARC_TSS");
            Tables.Add("INVENFERMEDADLABORALMED_TSS");
            Tables.Add("INVENFERMEDADLABORALINV_TSS");
            Tables.Add("INVENFERMEDADLABORAL_TSS");
        }
    }
}
