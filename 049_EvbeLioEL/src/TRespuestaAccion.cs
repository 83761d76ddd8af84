namespace EVROLIN.HG.Modelo
{
    /// <summary>
    /// Respuesta JSON de una acción de pantalla: un código ("1" hecha, "0" no hecha), como las arma
    /// ProgramacionHorasController del EL (solo el EL la usa: en la biblioteca EvbeLio este espacio de nombres
    /// taparía los HG.Modelo.X que escriben los archivos de EVROLIN.HG).
    /// </summary>
    public class TRespuestaAccion<T1>
    {
        public TRespuestaAccion(T1 item1)
        {
            Item1 = item1;
        }

        public T1 Item1 { get; set; }
    }

    /// <summary>
    /// Respuesta JSON de una acción de pantalla: el código y su mensaje (o la excepción).
    /// </summary>
    public class TRespuestaAccion<T1, T2> : TRespuestaAccion<T1>
    {
        public TRespuestaAccion(T1 item1, T2 item2) : base(item1)
        {
            Item2 = item2;
        }

        public T2 Item2 { get; set; }
    }
}
