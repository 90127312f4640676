/*
 * Marker attribute, allowed only on methods, with no members or logic of its own.
 */
using System;

namespace Zomp.SyncMethodGenerator;

[AttributeUsage(System.AttributeTargets.Method)]
internal class CreateSyncVersionAttribute : Attribute
{
}
