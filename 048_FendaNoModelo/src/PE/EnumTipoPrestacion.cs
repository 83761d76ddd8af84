namespace FendaNo.Modelo.PE
{
    public enum EnumTipoPrestacion
    {
        CesantiasDefinitivas = 5,
        CesantiasParciales = 6,
        CesantiasDefinitivasBeneficiarios = 7,
        /// <summary>
        /// Jumps from 7 to 30; the CesantiasParciales variants run 30 to 34.
        /// </summary>
        CesantiasParcialesVivienda = 30,
        CesantiasParcialesConstruccion = 31,
        CesantiasParcialesRemodelacion = 32,
        CesantiasParcialesLiberacionGravamen = 33,
        CesantiasParcialesEducacion = 34,
        /// <summary>
        /// Parent types whose children PE ExpedienteController offers; codes in no file: the next numbers past
        /// the 35 to 44 that the EvbeLio PE version of this enum gives to other types.
        /// </summary>
        Licencia = 45,
        InvalidezVejez = 46,
        Sustitutas = 47
    }
}
