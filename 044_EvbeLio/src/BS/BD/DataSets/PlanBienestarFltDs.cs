using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PlanBienestarBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PlanBienestarFltDs : DataSet
    {
        public PlanBienestarFltDs()
        {
            DataSetName = "PlanBienestarFltDs";
            Tables.Add("PLANBIENESTARARCG_TBS");
            Tables.Add("PLANBIENESTARPREG_TBS");
            Tables.Add("PLANBIENESTARPRESECG_TBS");
            Tables.Add("PLANBIENESTARRESPG_TBS");
            Tables.Add("PLANBIENESTARMETAG_TBS");
            Tables.Add("Filtro");
        }
    }
}
