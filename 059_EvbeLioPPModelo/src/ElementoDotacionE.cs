namespace EvbeLio.PP.Modelo
{
    public class ElementoDotacionE
    {
        public bool EsSeleccionado { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
    }
}
