namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Answer of the benefits service login: the token the TO processes read (as EvbeLio.HG.Modelo.LoginRespuestaHG).
    /// </summary>
    public class PrestacionLoginRespuesta_M_TO
    {
        public string access_token { get; set; }
    }
}
