namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Pago de cesantías en edición. Modo "I" crea, "U" actualiza.
    /// </summary>
    public class PagoCesantiaEditar
    {
        public PagoCesantia_MCL PagoCesantia { get; set; }
        public string Modo { get; set; }
    }
}
