namespace FendaNo.Modelo.PE
{
    using System.Collections.Generic;
    using FendaNo.Modelo.PE.PEParticular;

    public partial class NombramientosFiltroViewModel
    {
        /// <summary>
        /// Result of the search (PE NombramientosController: NombramientoPrc.CargarFiltroAsync).
        /// </summary>
        public List<NombramientosFiltroItem> FiltroLista { get; set; }
    }
}
