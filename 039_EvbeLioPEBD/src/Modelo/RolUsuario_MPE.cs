namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de ROLUSUARIO_TH, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class RolUsuario_MPE
    {
        public string ROL { get; set; }
        public string USUARIO { get; set; }
    }
}
