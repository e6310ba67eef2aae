/*
 * Per-Type counts bound to an owner node through Initialize: maximum counts, how many more can be
 * added under a Guid, increments and decrements, added types, and the next number under a parent.
 */
using System;
using System.Collections.Generic;

using Core.tree;

namespace Core
{
	public interface IModelCounter
	{
		void Initialize(CustomTreeNode counterOwner);
		int GetMaxCount(Type type);
		int GetCanAddCount(Type type, Guid guid);
		int GetCanAddCount2(Type type, Guid guid);
        int GetCanAddCount2(Type type, Guid guid, ICollection<Guid> withoutItems);
		void IncCount(Type type);
		void DecCount(Type type);
		List<Type> GetAddedTypes();
		Type GetInfoType();
		bool ContainsType(Type infoType);
        int GetNewNumber(Type type, Guid parentGuid);
	}
}
