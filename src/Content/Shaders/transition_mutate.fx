// Placeholder for the missing transition_mutate effect; the content build makes it a pass-through effect.
