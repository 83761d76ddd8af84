namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Request of the affiliate list (ClasesGeneralesPrc.CargarListaAfiliados) sent to the FM API.
    /// </summary>
    public class AfiliadosRequest
    {
        public decimal CodAfiliado { get; set; }
        public bool AgregarItemTodo { get; set; }
        public bool AgregarItemSeleccionar { get; set; }
        public bool AgregarItemNinguno { get; set; }
        public bool Activo { get; set; }
        public bool? Beneficiario { get; set; }
    }
}
