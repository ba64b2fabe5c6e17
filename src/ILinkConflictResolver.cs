/*
 * Abstracts a dialog that lets the user choose between two accounts.
 */
using System;

namespace Elravan.Auth
{
    public interface ILinkConflictResolver
    {
        void Show(AuthData current, AuthData other, Action<AuthData> onResolved, Action onCancel = null);
    }
}
