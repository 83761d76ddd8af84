namespace FendaNo.Modelo.PE
{
    public interface IEscalamientoReferenciable
    {
        EnumTipoOrigenEscalamiento TipoOrigen { get; set; }

        string[] ObtenerReferencia();

        string ObtenerTipoReferencia();

        /// <summary>
        /// Takes a string array, as ObtenerReferencia returns one; this contract fixes no length or
        /// order.
        /// </summary>
        void AsignarReferencias(string[] referencias);

        /// <summary>
        /// Retorna la referencia que fue guardada como parte del escalamentio
        /// </summary>
        /// <returns></returns>
        string ObtenerReferenciaPrincipalTexto();
    }

}
