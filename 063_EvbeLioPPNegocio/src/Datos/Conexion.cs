using EVROLIN.HG.BD;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Conexión a la base de datos de un cliente: el Certificado con los datos de la conexión y el
    /// Motor de acceso a datos construido sobre él. HumanoDbContext la guarda para los servicios.
    /// </summary>
    public class Conexion
    {
        public Certificado Certificado { get; set; }

        public Motor Motor { get; set; }

        public Conexion(string sUsuarioBD, string sClaveBD, string sCadenaConexion, int iProveedorBD, int iTipoBD, string sEntidad,
            string sHost, string sSeguridadIntegrada, string sIpRemota, string sIpLocal, string sCodEmpresa)
        {
            Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD,
                sEntidad, sHost, sSeguridadIntegrada, sIpRemota, sIpLocal, System.Convert.ToDecimal(sCodEmpresa));
            Motor = new Motor(Certificado);
        }
    }
}
