namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Cantidad de embargos asignados a cada usuario revisor.
    /// </summary>
    public class EmbargoReparto_M
    {
        public string USUARIO { get; set; }

        public decimal CANTIDAD { get; set; }
    }
}
