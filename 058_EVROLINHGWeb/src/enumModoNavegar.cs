namespace EVROLIN.HG.Web
{
    /// <summary>
    /// formamos los modos de navegar
    /// </summary>
    public enum enumModoNavegar
    {
        /// <summary>
        /// Especifico is 2 and AutoLLamarse is 3, and zero names no member.
        /// </summary>
        Llamador = 1,
        Especifico,
        AutoLLamarse,
        // modes that 012's screens store in Session["Navegar"] (ArchivoFltUC, ListaFltUC, TablasMaestras2UC)
        EnEjecucion,
        modo_Nuevo,
        Gestion,
        Insercion,
        Registro,
        // modes that 028's (SS) screens store in Session["Navegar"]
        Filtro,
        Actualizacion,
        Editar,
        InicioTamanoSesion,
        Insertar,
        Nuevo,
        ebNuevoAgregar,
        // modes that 034's screens store in Session["Navegar"]
        HijoTransaccionNuevo,
        OpenResize100x100,
        Flujo,
        ModoInsercionFiltro,
        Mantenimiento,
        NavegarOrigen,
        Session,
        Limpiar,
        // and 021's
        nuevo,
        entrar,
        Agregar,
        Crear,
        Regresar,
        Evento_Insertar,
        Evento_Modificar,
        FrameImagenes,
        Retornar_Control,
        TRANSFERENCIA_CONTENIDO,
        I,
        U,
        ControlRegistroNavegacion,
        // modes that 060's (CL) screens store in Session["Navegar"]
        ConsultarUpdate,
        ControlCRUD,
        CONFIGURADO,
        Navegacion,
        // modes that 054's (PE) screens store in Session["Navegar"]
        NAV,
        Norestriccion,
        Listar,
        Administrativo,
        Volver,
        // modes that 049's (EL) screens store in Session["Navegar"]
        Actual,
        Actualizar,
        Buscar,
        Buscar_a_Ingreso,
        Cancelar,
        CancelarPanel,
        ControlActual,
        ENVIAR,
        EnSesion,
        FIN,
        Formulario,
        HtmlRedirigir,
        INICIO,
        INSERTAR,
        MN_Insert,
        MODIFICAR,
        ModificarControlY,
        Navegar,
        Pagina,
        Pasar,
        Post,
        Redireccionar,
        Redirect,
        Redirigir,
        Reload,
        RemplazarUrl,
        Retornar,
        SoloMenuOpcion,
        Standalone,
        Visualizar,
        abrir
    }
}
