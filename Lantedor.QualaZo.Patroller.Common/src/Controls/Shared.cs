using System;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    #region Delegates

    /// <summary>
    /// Delegate
    /// </summary>
    public delegate void TextChangedDelegate(object sender, System.EventArgs e);

    /// <summary>
    /// Validator delegate used to validate a value before entering it in the model.
    /// </summary>
    /// <param name="value">Value to be validated.</param>
    /// <returns>true if validation succeeds, false otherwise.</returns>
    public delegate bool ValidatorDelegate(string value);

    #endregion
}
