namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Codes 1 to 24 are teacher changes, 101 to 107 parent-cotizante changes and 201 the cotizante
    /// update. The numbers between these ranges have no member.
    /// </summary>
    public enum EnumFMTipoNovedad
    {
        Afiliacion = 1, Retiro = 2, Actualizacion = 3,Escolaridad=4, TrasladoIPS =5, Reintegro =6
        , Continuidad =7 // Ningún trámite del cotizante previamente aprobado / finalizado queda a la espera de reporte de afiliación
        , Ing_y_Reing = 8    // Ingreso por compensación y reingreso
        , Traslados = 9    // Ingreso por traslado
        , Ascenso_y_o_Reubicacion = 10    // Ingreso por ascenso
        , Licencia_No_Remunerada = 11    // Que se encuentra en licencia no remunerada y dentro del período no tenía reportado aporte
        // que estando en licencia NR reanuda labores en el mes y no se ha reportado el aporte
        , Comision_No_Remunerada = 12    // Afiliado en comisión no remunerada, al momento de reportar la novedad se evidencia que no se
        // ha realizado afiliación en Comisión No Remunerada
        , Sanciones = 13    // Afiliado en sanción y antes de cumplido su término retoma su cargo
        , Suspension_Provisional = 14    // Afiliado en suspensión provisional de un cargo y es anulada la sanción.
        , Comision_Libre_Nom_y_Remocion = 15    // Cambio a comisión de libre nombramiento y remoción y aún no se ha reportado al Galbedex
        // que estando en estado cargo, pasa a licencia y no se le reporta novedad de afiliación en Licencia No Remunerada
        , Reubicacion_Por_Amenaza = 16    // Reubicado por Amenaza y aún no se realiza reporte de novedad
        , Reintegreo_por_Fallo_Judicial = 17    // Ingreso del docente por Reintegro por un fallo judicial aún no se le ha descontado
        , Traslado_por_Amenaza = 18    // Cargo del Afiliado termina y aún no ha reportado afiliación por cambio de cargo por una amenaza
        , Retiro_Abandono_Cargo_Pend_Leg = 19    // El Afiliado se encuentra retirado por abandono del cargo y aún no se le ha realizado descuento
        , Retiro_del_Servicio = 20    // El Afiliado se encuentra retirado por Renuncia y aún no se le ha realizado descuento
        , Cambio_Beneficiarios_Entre_Cotizantes = 21    // Afiliado que se encontraba como Beneficiario y aún no se le ha cambiado de cotizante
        , Cambio_Tipo_Afiliacion = 22    // Cambio de Tipo de afiliación y aún no se realiza cambio en GALBEDEX
        , Proteccion_laboral = 23    // Estando en estado cargo es reubicado o ascendido para lo cual se requiere cambio en la afiliación
        , Vinculacion = 25, VinculacionRegistraduria = 26, ReintegroRegistraduria = 27, CambioTipoDoc = 28, ActualizaFallo = 29
        , Terminaicion_Proteccion_Laboral = 24    // Estando en término de protección laboral y aún estando dentro del término se da otro cambio

        , Afiliacion_PadreCotizante = 101,
        /// <summary>
        /// Keep 101 to 107 equal to EnumFMPadreCotizanteTipoNovedad, so a value cast from one enum
        /// to the other names the same change. ActualizacionDatos here is 102, not the 3 of
        /// Actualizacion.
        /// </summary>
        ActualizacionDatos = 102,
        TrasladoIPSPC = 103,
        RetiroPC = 104,
        ReintegroPC = 105,
        CambioTipoAfiliacionPC =  106,
        CambioPadresCotizantesEntreCotizantes = 107,

        /// <summary>
        /// Same number as NovedadReportada in EnumFMEstadoNovedadCotizante, but this is a change
        /// type, not a state.
        /// </summary>
        Actualizacion_Cotizante = 201,
        // retiro y mora del cotizante, novedades que el EL reporta (CotizanteNovedadController)
        RETIRO_COTIZANTE = 202,
        MORA_COTIZANTE = 203,

        // novedades de beneficiarios por las que reparte el EL (BeneficiarioNovedadController)
        BNA = 30, BNR = 31, BNC = 32, BNE = 33, BNT = 34, BNI = 35, BND = 36, BNM = 37, BNP = 38,


    }
}
