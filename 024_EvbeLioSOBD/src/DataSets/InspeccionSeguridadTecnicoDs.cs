using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de InspeccionSeguridadTecnicoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InspeccionSeguridadTecnicoDs : DataSet
    {
        public InspeccionSeguridadTecnicoDs()
        {
            DataSetName = "InspeccionSeguridadTecnicoDs";
            Tables.Add("INSPECCIONSEGURIDAD_TSS");
            Tables.Add("INSPECSEGURIDADCONDICION_TSS");
            Tables.Add("INSPECCIONSEGURIDADEPP_TSS");
            Tables.Add("INSPECSEGURIDADEXTINTOR_TSS");
            Tables.Add("INSPECCIONSEGURIDAGABINETE_TSS");
            Tables.Add("INSPECCIONSEGURIDADCAMILLA_TSS");
            Tables.Add("INSPECCIONSEGURIDADREALIZA_TSS");
            Tables.Add("INSPECCIONSEGURIDADCOPASST_TSS");
            Tables.Add("INSPECCIONSEGURIDADBRIGADA_TSS");
            Tables.Add("INSPECSEGURIDADBOTIQUIN_TSS");
        }
    }
}
