/*
 * Holds the providers built from configuration and refuses anything that is not an
 * ExceptionLogProvider, so the cast in the typed indexer cannot fail.
 */
namespace Ajax.Logging
{
using System;
using System.Configuration.Provider;

[System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Design",
    "CA1010:CollectionsShouldImplementGenericInterface",
    Justification = "Collections should implement generic interface")]
public class ExceptionLogProviderCollection : ProviderCollection
{
    #region Indexers

    /// <summary>
    /// Hides the base indexer; an unknown name returns null, which ExceptionLogManager checks for.
    /// </summary>
    public new ExceptionLogProvider this[string name]
    {
        get { return (ExceptionLogProvider)base[name]; }
    }

    #endregion Indexers

    #region Methods

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Globalization",
        "CA1303:DoNotPassLiteralsAsLocalizedParameters",
        Justification = "Assembly is not localized")]
    public override void Add(ProviderBase provider)
    {
        if (provider == null)
        {
            throw new ArgumentNullException("provider");
        }

        // A provider of the wrong type is rejected here with an ArgumentException rather than
        // later at lookup.
        if (!(provider is ExceptionLogProvider))
        {
            throw new ArgumentException("Invalid provider type", "provider");
        }

        base.Add(provider);
    }

    #endregion Methods
}
}
