namespace EVROLIN.PRC.MD
{
    /// <summary>
    /// Filtro y fila de ProcesoPrc.Buscar (servicio 5: procesos del usuario). USUARIO lo pone ProcesoPrc.
    /// </summary>
    public class ProcesoMD
    {
        public string USUARIO { get; set; }
    }
}
