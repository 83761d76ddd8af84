namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Fila de TABLACONSULTA_TPE que lee ProcesoPrestacionBD.TablaConsultaLista: la tabla y sus consultas por empleado y por prestación.
    /// </summary>
    public class TablaConsulta_MPE
    {
        public string TABLA { get; set; }
        public string CONSULTAXEMPLEADO { get; set; }
        public string CONSULTAXPRESTACION { get; set; }
    }
}
