/*
 * Hittable targets validate attack data and its Guid, returning an AttackListener result type.
 */
using System;

public interface IHittable
{
    AttackListener.AttackResultType ValidateAttack(AttackData adata, Guid attackId);
}
