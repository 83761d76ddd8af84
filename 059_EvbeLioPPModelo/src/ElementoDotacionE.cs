namespace EvbeLio.PP.Modelo
{
    public class ElementoDotacionE
    {
        public bool EsSeleccionado { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        // the item's name, as the uniform screens list it (055 AsignacionController, PeriodoController)
        public string ELEMENTODOTACION { get; set; }
    }
}
