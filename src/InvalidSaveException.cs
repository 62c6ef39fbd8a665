/*
 * Exception that carries an error code and a description in readonly fields; ToString appends both
 * to the standard exception text.
 */
using System;

public class InvalidSaveException : Exception {

    public readonly string error;
    public readonly string description;

    public InvalidSaveException (string error, string description) {
        this.error = error;
        this.description = description;
    }

    override public string ToString() {
        return string.Format("{0}, Error: {1}, Description: {2}", base.ToString(), error, description);
    }
}
