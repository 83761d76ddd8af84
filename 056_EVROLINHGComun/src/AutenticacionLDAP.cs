/*
 * Authenticates a user against a directory, then reads that account's disabled flag and group
 * names. VerificaAutenticacion binds with the caller's credentials, finds the account by
 * SAMAccountName and stores its entry path, cn and userAccountControl in fields.
 * InactivoUsuarioLDAP and ObtenerGruposUsuario only read those fields, so they need a prior
 * successful VerificaAutenticacion on the same instance.
 */
using System;
using System.Text;

namespace EVROLIN.HG.Comun
{
    using System;
    using System.DirectoryServices;
    public class AutenticacionLDAP
{
    /// <summary>
    /// Search root from the constructor, replaced by the user's own entry path once
    /// VerificaAutenticacion finds it.
    /// </summary>
    private string _path;
    private string _filterAttribute;
    private int _statusAttribute;

    public AutenticacionLDAP(string path)
    {
        _path = path;
    }

    public bool VerificaAutenticacion(string Dominio, string Usuario, string Pwd)
    {
        string _domainAndUsername = Dominio + "\\" + Usuario;
        DirectoryEntry _directoryEntry = new DirectoryEntry(_path, _domainAndUsername, Pwd, AuthenticationTypes.Secure);

        try
        {
            //Bind to the native AdsObject to force authentication.
            DirectorySearcher _directorySearcher = new DirectorySearcher(_directoryEntry);
            _directorySearcher.Filter = "(SAMAccountName=" + EscaparFiltroLDAP(Usuario) + ")";
            _directorySearcher.PropertiesToLoad.Add("cn");
            _directorySearcher.PropertiesToLoad.Add("userAccountControl");
            _directorySearcher.SearchScope = SearchScope.Subtree;

            SearchResult _directoryObject = _directorySearcher.FindOne();

            // False only when the bind works but no account matches; bad credentials and other
            // failures surface as the wrapped exception below.
            if (_directoryObject == null)
            {
                return false;
            }

            _path = _directoryObject.Path;
            _filterAttribute = (string)_directoryObject.Properties["cn"][0];
            _statusAttribute = (int)_directoryObject.Properties["userAccountControl"][0];
        }
        catch (Exception ex)
        {
            throw new Exception("Usuario NO valido " + ex.Message);
        }
        return true;
    }

    public bool InactivoUsuarioLDAP()
    {
        // Bit 0x0002 of userAccountControl is the Active Directory disabled-account flag.
        bool Inactivo = (_statusAttribute & 0x0002) == 0x0002;
        return Inactivo;
    }

    public string ObtenerGruposUsuario()
    {
        DirectorySearcher search = new DirectorySearcher(new DirectoryEntry(_path));
        search.Filter = "(cn=" + EscaparFiltroLDAP(_filterAttribute) + ")";
        search.PropertiesToLoad.Add("memberOf");
        StringBuilder groupNames = new StringBuilder();

        try
        {
            SearchResult result = search.FindOne();
            int propertyCount = result.Properties["memberOf"].Count;
            String dn;
            int equalsIndex, commaIndex;

            for (int propertyCounter = 0; propertyCounter < propertyCount; propertyCounter++)
            {
                dn = (String)result.Properties["memberOf"][propertyCounter];
                // Takes the text between the first '=' and the first ',' after position 0. For
                // "CN=Ventas,OU=Grupos" the indexes are 2 and 9, so Substring(3, 6) gives
                // "Ventas"; each name is followed by "|".
                equalsIndex = dn.IndexOf("=", 1);
                commaIndex = dn.IndexOf(",", 1);
                // One value without '=' discards every name gathered so far and makes the method
                // return null.
                if (-1 == equalsIndex)
                {
                    return null;
                }
                groupNames.Append(dn.Substring((equalsIndex + 1), (commaIndex - equalsIndex - 1)));
                groupNames.Append("|");
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Error obteniendo grupos para el usuario. " + ex.Message);
        }

        return groupNames.ToString();
    }

    /// <summary>
    /// Writes LDAP filter special characters as a backslash and two hex digits, so "a*b" becomes
    /// "a\2ab" and matches literally; null stays null.
    /// </summary>
    private static string EscaparFiltroLDAP(string valor)
    {
        if (valor == null)
            return null;

        StringBuilder escapado = new StringBuilder();
        foreach (char c in valor)
        {
            switch (c)
            {
                case '\\': escapado.Append("\\5c"); break;
                case '*': escapado.Append("\\2a"); break;
                case '(': escapado.Append("\\28"); break;
                case ')': escapado.Append("\\29"); break;
                case '\0': escapado.Append("\\00"); break;
                default: escapado.Append(c); break;
            }
        }
        return escapado.ToString();
    }
}
}
