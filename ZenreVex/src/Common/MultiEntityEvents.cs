namespace ZenreVex.Common
{
	#region

	using System;

	using Microsoft.Practices.Prism.Events;

	#endregion

	/// <summary>
	/// Generic событие изменения сущности
	/// </summary>
	/// <typeparam name="T"> Тип сущности </typeparam>
	[Serializable]
	public class MultiEntitySaved<T> : CompositePresentationEvent<T> where T : MultiEntity
	{
	}


	/// <summary>
	/// Generic событие клонирования сущности
	/// </summary>
	/// <typeparam name="T"> Тип клонируемой сущности </typeparam>
	public class MultiEntityCloned<T> : CompositePresentationEvent<MultiEntityClonedEventArgs<T>>
	{
	}

	/// <summary>
	/// Generic событие создания сущности
	/// </summary>
	/// <typeparam name="T"> Тип создаваемой сущности </typeparam>
	[Serializable]
	public class MultiEntityCreated<T> : CompositePresentationEvent<T>
	{
	}

	/// <summary>
	/// Generic событие удаления сущности
	/// </summary>
	/// <typeparam name="T"> Тип удаляемой сущности </typeparam>
	[Serializable]
	public class MultiEntityDeleted<T> : CompositePresentationEvent<T>
	{
	}

	/// <summary>
	/// Параметр события клонирования сущности
	/// </summary>
	/// <typeparam name="T">тип сущности</typeparam>
	public class MultiEntityClonedEventArgs<T>
	{
		/// <summary>
		/// Fields instead of properties, so these values cannot be bound through WPF data binding.
		/// </summary>
		public T Source;
		public T Clon;

		/// <summary>
		/// Parameterless constructor leaves Source and Clon at their defaults; null for reference
		/// types.
		/// </summary>
		public MultiEntityClonedEventArgs()
		{
		}

		public MultiEntityClonedEventArgs(T source, T clon)
		{
			this.Source = source;
			this.Clon = clon;
		}
	}

	/// <summary>
	/// Payload type is open, unlike MultiEntitySaved, which requires a MultiEntity.
	/// </summary>
	[Serializable]
	public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T>
	{
	}
}
