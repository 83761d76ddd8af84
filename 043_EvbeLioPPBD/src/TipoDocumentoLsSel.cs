/*
 * Configures LsSel for TipoDocumento_TPP, can narrow the list to codes read from an alias table,
 * and sets both optional item flags.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
  public class TipoDocumentoLsSel : LsSel
  {
    public TipoDocumentoLsSel(Motor MotorBD, bool AgregarItemTodo, bool AgregarItemSeleccionar = false, bool buscarAlias = false) :
      base(MotorBD, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento", false)
    {
      // The list is narrowed only when buscarAlias is true and configuration 6424 reads "S";
      // otherwise Condicion is not set here.
      if (buscarAlias)
      {
        if (base.Motor.LeerConfiguracion(6424, "N") == "S")
        {
          string aliasCodigos;
          using (System.Data.IDbConnection connection = base.Motor.CrearConnection())
          {
            using (System.Data.IDbCommand command = base.Motor.CrearCommand(connection))
            {
              command.CommandText = @"SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'TIPODOCXSEC' AND CODSALIDA = 'S'";
              aliasCodigos = (string)(base.Motor.LeerEscalar(command, ""));
            }
          }

          // The text is inserted unchanged into an IN list, so it must already be a
          // comma-separated list of codes; a null or empty result leaves the list unfiltered.
          if (!string.IsNullOrEmpty(aliasCodigos))
            this.Condicion = "CODTIPODOCUMENTO IN (" + aliasCodigos + ")";
        }
      }

      this.AgregarItemTodo = AgregarItemTodo;
      this.AgregarSeleccionar = AgregarItemSeleccionar;
    }
  }
}
