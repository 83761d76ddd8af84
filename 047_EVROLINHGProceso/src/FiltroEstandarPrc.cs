/*
 * Builds standard filter commands by forwarding each call to a new FiltroEstandarBD, which is
 * disposed once the call returns. The filter-loading methods differ only in how the WHERE part
 * arrives: as text, as an existing command, as a filter model or as a FROM text. Each returns an
 * IDbCommand, and the data layer fills the user fields, reserved fields and view name through out
 * parameters. The returned command outlives the data object that built it.
 */
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Data;

namespace EVROLIN.HG.Proceso
{
    public class FiltroEstandarPrc : BasePrc
    {
        public FiltroEstandarPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        public IDbCommand CargarFiltro(string IdControl, string sqlWhere, string sqlOrder, out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista, string FiltroManual, string VistaManual)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                return Datos.CargarFiltro(IdControl, sqlWhere, sqlOrder, out CamposUsuario, out CamposReservados, out Vista, FiltroManual, VistaManual);
            }
        }
        public IDbCommand CargarFiltroCommand(string IdControl, IDbCommand dcWhere, string sqlOrder, out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista, string FiltroManual, string VistaManual)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                return Datos.CargarFiltroCommand(IdControl, dcWhere, sqlOrder, out CamposUsuario, out CamposReservados, out Vista, FiltroManual, VistaManual);
            }
        }
        public IDbCommand CargarFiltroCommandMVC(object oModeloFiltro, string sqlOrder, out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista, string FiltroManual, string VistaManual)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                // The data layer first turns the filter model into a WHERE command, which is then
                // passed on with an empty string in place of IdControl.
                var dcWhere = Datos.ObtenerFiltro(oModeloFiltro);
                return Datos.CargarFiltroCommand(string.Empty, dcWhere, sqlOrder, out CamposUsuario, out CamposReservados, out Vista, FiltroManual, VistaManual);
            }
        }
        public IDbCommand CargarFiltroFrom(string IdControl, string sqlFrom, string sqlOrder, out Dictionary<string, string> CamposUsuario, out Dictionary<string, string> CamposReservados, out string Vista, string FiltroManual, string VistaManual)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                return Datos.CargarFiltroFrom(IdControl, sqlFrom, sqlOrder, out CamposUsuario, out CamposReservados, out Vista, FiltroManual, VistaManual);
            }
        }
        public IDbCommand CrearCommandParametros(Dictionary<string, object> Parametros, string CommandText)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                // Returns a command for CommandText with the dictionary entries as its parameters,
                // built the way the data layer defines.
                return Datos.CargarCommandParametros(Parametros, CommandText);
            }
        }
        public string ObtenerVistaUsuario(string IdControl)
        {
            using (var Datos = new FiltroEstandarBD(Motor))
            {
                return Datos.ObtenerVista(IdControl);
            }
        }
    }
}
