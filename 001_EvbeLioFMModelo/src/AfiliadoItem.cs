namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// One affiliate of a list: document number and full name.
    /// </summary>
    public class AfiliadoItem
    {
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
    }
}
