namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Control que pinta una columna de depuración; DepuracionEmpleadoPrc lo toma del código T, F, L, B o C.
    /// </summary>
    public enum EnumDepuracionColumnaControl
    {
        Texto,
        Fecha,
        Lista,
        Boton,
        Check,
        TEXTO = Texto,
        FECHA = Fecha,
        LISTA = Lista,
        BOTON = Boton,
        CheckBox = Check
    }

    /// <summary>
    /// Objeto al que pertenece una columna de depuración; se busca por el nombre del miembro (Enum.GetName).
    /// </summary>
    public enum EnumDepuracionColumnaObjeto
    {
        PERSONAL,
        LABORALACTUAL,
        LABORALACTUALCONTRATO,
        HISTORIALABORAL,
        Familiar,
        VinculacionDetHistoria,
        DatosPersonalesEmpleado,
        InfoLaboralDependencia,
        ElementosCalidadYFuncionEmpleado
    }

    /// <summary>
    /// Pasos de la validación de información del empleado; el valor es el código del paso (1 es el inicio,
    /// 2 la información personal y 4 la laboral actual, como las pantallas de inconsistencias).
    /// </summary>
    public enum EnumPasoValidacion
    {
        Inicio = 1,
        InformacionPersonal = 2,
        InformacionFamiliar = 3,
        ValidacionLaboralDependencia = 4,
        InformacionLaboral = 5,
        InformacionPrestaciones = 6,
        InformacionFinal = 7
    }
}
