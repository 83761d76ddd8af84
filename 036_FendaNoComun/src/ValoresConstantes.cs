namespace FendaNo.Comun
{
       public enum EnumIntCesantiasCarpeta
    {
        Galbedex,
        Entidad,
        InteresCesantias
    }
    public enum EnumModoConexion
    {
        CadenaSimple = 1,
        CadenaCompleta = 2        
    }

    public enum EnumModoConexionApi
    {
        Normal = 1,
        ValidarCertificado = 2,
        // names that the FendaNo.Proceso (002) http clients pass; ClienteHttpGeneral does not read the mode
        Seguro = 3,
        Version2 = 4,
        Cuerpo = 5,
        DirectaInterna = 6,
        Produccion = 7,
        SERVICIO_AUTENTICACION = 8
    }

    public enum EnumNovedadCarpeta
    {
        Docente = 0,
        Beneficiario = 1,
        // folder of the parent-cotizante documents (FM PadreCotizanteController); read by name, number the next free one
        PadreCotizante = 2
    }

    public enum EnumOrigenVinculacionCarpeta
    {
        Origen = 0,
        Documento = 1
    }
    
    /// <summary>
    /// Numbers differ from EnumPESharepointCarpeta: ReversoNomina is 4 here and 3 there, so map
    /// between them by name.
    /// </summary>
    public enum EnumPECarpeta
    {
        Docente,
        Entidad,
        CuotaParte,
        CuotaParteOT,
        ReversoNomina,
        Finaliza,
        // folders of PE ExpedienteController's documents and acts; read by name, numbers the next free ones
        General = 6,
        Acto = 7,
        // folders of the PE Auxilios, Bono, PrestacionSXM, PrestacionBase, Traslado, Tutela and Pensionado Consulta screens
        Entrada = 8,
        Salida = 9,
        Bonos = 10,
        CDP = 11,
        PrestacionDocumento = 12,
        Traslado = 13,
        Tutela = 14,
        Carga = 15,
        // folders of the PE Pension screen
        Documentos = 16,
        Notificaciones = 17,
        CuotasPartes = 18,
        // folders of the PE PrestacionOT screen
        ActoAdm = 19,
        PensionProyecto = 20
    }

    public enum EnumPESharepointCarpeta
    {
        Docente,
        Entidad,
        CuotaParte,
        ReversoNomina,
        // RUTA that FM PadreCotizanteController stores with a document (by name); number the next free one
        Empleado = 4,
        // RUTA stored by PE AuxiliosBase, PrestacionBase and Tutela (by name); numbers the next free ones
        Auxilios = 5,
        PrestacionDocumento = 6,
        PE_TUTELA = 7
    }

   /// <summary>
   /// There is no 2, so (EnumProveedorBD)2 holds an unnamed value.
   /// </summary>
   public enum EnumProveedorBD
    {
        SQLServer = 1,
        Oracle = 3
    }
}
