namespace FendaNo.Modelo.HG.TO
{
    public interface IEscalamientoReferenciable_TO
    {
        EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; }

        /// <summary>
        /// ObtenerReferencia and AsignarReferencias both use string arrays; this contract fixes no
        /// length or order for them.
        /// </summary>
        string[] ObtenerReferencia();

        string ObtenerTipoReferencia();

        void AsignarReferencias(string[] referencias);

        /// <summary>
        /// Retorna la referencia que fue guardada como parte del escalamentio
        /// </summary>
        /// <returns></returns>
        string ObtenerReferenciaPrincipalTexto();
    }
}
