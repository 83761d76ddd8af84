namespace FendaNo.Modelo.FM
{
    public enum EnumTipoRolConcepto
    {
        /// <summary>
        /// Zero-valued, so an unset or default value reads as Consultar.
        /// </summary>
        Consultar = 0,
        Editar = 1,
        Eliminar = 2,
        /// <summary>
        /// The name EmbargoAuxPrc uses for Editar.
        /// </summary>
        Modificar = Editar
    }
}
