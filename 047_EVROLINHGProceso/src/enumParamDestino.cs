namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Destino de un parámetro de reporte (columna Destino de ParametroReporte_TH, por bits): 4 es el comando SQL
    /// del reporte, como lo lee SQLDinamico; 8 el procedimiento que prepara los datos, como lo lee ReporteBD.
    /// </summary>
    public enum enumParamDestino : byte
    {
        SQL = 4
    }
}
