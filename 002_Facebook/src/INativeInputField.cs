/*
 * A contract with two calls: one receives updated text, the other sends.
 */
using UnityEngine;

public interface INativeInputField {
    void TextUpdated(string newText);
    void Send();
}
